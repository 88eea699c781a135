/*
 * Runs one controllable character entity. Each update, PlayerUpdate takes a replay input frame and
 * advances the hurt and taunt timers. It turns stick and button presses into velocity, dodges,
 * jumps, weapon fire and slow time, then runs the base entity physics, the hitbox update and the
 * choice of animation frames. loadContent creates the weapon, dodge and hitbox engines, each
 * holding a reference back to the player, and most pose and draw members read them, so loadContent
 * must run before any update or draw. Health, energy and the slow-time lock are static, so co-op
 * players share one pool. Collision callbacks from the base class set the ground, wall and slope
 * flags that the next update reads, and Draw stacks body, head, feet and arm sprites using the
 * frame indices chosen in updateAnimations.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// Abstract base for a playable character. Subclasses fill in the empty sound hooks,
    /// taunt_Animate and Dodge_Persist. They may also change the protected non-constant tuning
    /// fields (MAX_MOVE_SPEED, ACCEL_SPEED_FREEFALL, WEIGHT, JUMP_POWER), which PlayerUpdate and
    /// Reset read each time rather than caching.
    /// </summary>
    public abstract class Player : Entity
    {
        public enum PlayerPronoun { She, He, It };

        /// <summary>
        /// Shown until a subclass assigns its own name; outside code can only read it through
        /// FriendlyName.
        /// </summary>
        protected string friendlyName = "???";
        public string FriendlyName
        {
            get { return friendlyName; }
        }

        protected PlayerPronoun preferredPronoun;
        public PlayerPronoun PreferredPronoun
        {
            get { return preferredPronoun; }
        }

        /// <summary>
        /// Created in loadContent with a reference back to this player. NeckPos checks it for null,
        /// but most other pose and draw members use it directly, so they need loadContent to have
        /// run first.
        /// </summary>
        protected PlayerHitboxEngine hitboxEngine;
        public PlayerHitboxEngine HitboxEngine
        {
            get { return hitboxEngine; }
        }

        /// <summary>
        /// Holds the current weapon, the shot direction and the WeaponOutTimer; the animation,
        /// shoulder and drawing code reads all three to pick arm and head frames.
        /// </summary>
        protected WeaponEngine weaponEngine;
        public WeaponEngine WeaponEngine
        {
            get { return weaponEngine; }
        }

        /// <summary>
        /// Owns the dodge state. While its InDodge is true, PlayerUpdate replaces the normal
        /// velocity with its DodgeVector, and most direction and pose properties switch to
        /// dodge-specific geometry.
        /// </summary>
        protected DodgeEngine dodgeEngine;
        public DodgeEngine DodgeEngine
        {
            get { return dodgeEngine; }
        }

        protected Texture2D spriteSheet;
        public Texture2D SpriteSheet
        {
            get { return spriteSheet; }
        }

        /// <summary>
        /// Sets the collision behaviour, size and weight first, so those values are already in
        /// place when Initialize runs at the end.
        /// </summary>
        public Player()
        {
            collidesWithTiles = true;
            collidesWithEntities = true;
            collidesWithPassThruTiles = true;

            // 64 by 144 is the standing collision box. A dodge shrinks Height to 80, and
            // PlayerUpdate restores HEIGHT once the dodge ends.
            Width = 64;
            Height = HEIGHT;
            weight = WEIGHT;

            // The single-argument Vector2 constructor fills both components, so the starting
            // center is one tile size along X and one along Y; a tile size of 32 would give (32,
            // 32).
            center = new Vector2(GameState_Playing.TILE_SIZE);

            Initialize();
        }

        public override int GetDrawOrder()
        {
            return 1000;
        }

        /// <summary>
        /// Builds the three engines, each holding this player, and zeroes the frame indices and
        /// animation timer so the first animation update starts from frame 0 of each row.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Player/spriteSheet_wryn");

            hitboxEngine = new PlayerHitboxEngine(this);
            dodgeEngine = new DodgeEngine(this);
            // Uses player one's loadout index from the save data whatever this player is;
            // Reset(true) later reassigns weapons with the player-two index when this instance is
            // Game1.PlayerTwo.
            weaponEngine = new WeaponEngine(MIRIZOSaveGameEngine.CurrentData.PreferredWeaponLoadout, MIRIZOSaveGameEngine.CurrentData.WeaponLoadoutIndex, this);

            headFrameX = 0;
            bodyFrameX = 0;
            bodyFrameY = 0;
            feetFrameX = 0;
            feetFrameY = 0;
            animTimerBody = 0;
        }

        /// <summary>
        /// Returns the player to a standing, alive, unhurt, Normal state with zero position and
        /// velocity. resetAll also refills the shared health and energy, clears the style gauge and
        /// reapplies the weapon loadout and dodge type from the save data. The engines must already
        /// exist, because their Reset methods are called unconditionally.
        /// </summary>
        public virtual void Reset(bool resetAll)
        {
            facingRight = true;
            alive = true;
            // Position and velocity are zeroed; nothing in this method moves the player to a spawn
            // point.
            center = Vector2.Zero;
            velocity = Vector2.Zero;
            weight = WEIGHT;
            onGround = true;
            onSlope = false;
            onWall = false;

            hurtTimer = 0;
            // Minus the cooldown is the "ready" value: IsTauntReady is true only at or below
            // -TAUNT_COOLDOWN_TIME, so a reset player can taunt at once.
            tauntTimer = -TAUNT_COOLDOWN_TIME;
            tauntAnimTimer = 0;
            tauntFrameX = 0;
            inCutscene = false;
            previousOnGround = false;
            this.PlayerState = Bleed_II.PlayerState.Normal;

            headFrameX = 0;
            bodyFrameX = 0;
            bodyFrameY = 0;
            feetFrameX = 0;
            feetFrameY = 0;
            animTimerBody = 0;
            idleHeadBob = true;
            spriteEffectsBody = SpriteEffects.None;
            spriteEffectsArms = SpriteEffects.None;
            windAnimTimer = 0;
            windFrameY = 0;
            yellTimer = 0;
            headOffset = Vector2.Zero;
            oldVelocityY = 0;
            playerColour = Color.White;

            Height = HEIGHT;
            Width = 64;
            collidesWithPassThruTiles = true;

            MIRIZOStyleEngine.Persist();

            // All three engines are reset before the player's own fields are applied a second time
            // below.
            weaponEngine.Reset();
            dodgeEngine.Reset();
            hitboxEngine.Reset();

            // These fields are assigned again after the engine resets. Any change those calls made
            // to them through their player reference is overwritten, so the player leaves Reset in
            // Normal state with full weight and pass-through floors enabled.
            hurtTimer = 0;
            velocity = Vector2.Zero;
            this.PlayerState = Bleed_II.PlayerState.Normal;
            weight = WEIGHT;
            yellTimer = 0;
            tauntTimer = -TAUNT_COOLDOWN_TIME;
            inCutscene = false;
            collidesWithPassThruTiles = true;

            // The weightless cheat starts the player in FreeFall, which PlayerUpdate handles as
            // zero weight with four-way stick steering.
            if (MIRIZOCheatEngine.Weightless)
            {
                this.PlayerState = Bleed_II.PlayerState.FreeFall;
            }

            if (resetAll)
            {
                // Both go through the clamping setters. The values are static, so a full reset of
                // either co-op player refills the pool for both.
                Health = MaxHealth;
                Energy = MaxEnergy;

                MIRIZOStyleEngine.ClearStyleGauge();

                // Each co-op player has its own loadout index in the save data, but both use the
                // same PreferredWeaponLoadout list.
                int loadoutIndex = MIRIZOSaveGameEngine.CurrentData.WeaponLoadoutIndex;
                if (Game1.IsCoop && this == Game1.PlayerTwo)
                {
                    loadoutIndex = MIRIZOSaveGameEngine.CurrentData.WeaponLoadoutIndex_PlayerTwo;
                }

                this.WeaponEngine.AssignHeldWeapons(MIRIZOSaveGameEngine.CurrentData.PreferredWeaponLoadout, loadoutIndex);
                this.DodgeEngine.SetDodge(MIRIZOSaveGameEngine.CurrentData.PreferredDodgeType);
            }

            // Both frames are replaced with new instances. The first press checks after a reset
            // therefore compare against a newly built frame rather than the last one played.
            previousReplayData = new MIRIZOReplayEngine.ReplayFrameData();
            currentReplayData = new MIRIZOReplayEngine.ReplayFrameData();
        }

        #region Constants

        /// <summary>
        /// Stick deflection must exceed 0.5 on an axis before it accelerates the player; anything
        /// from -0.5 to 0.5 falls through to the deceleration branch.
        /// </summary>
        public const float THUMBSTICK_MIN_THRESHHOLD = 0.5f;

        /// <summary>
        /// Two limits use this value. Outside free fall it is a soft horizontal limit; in free
        /// fall, 0.925 of it caps total speed. It is a field rather than a constant, so subclasses
        /// may change it.
        /// </summary>
        protected float MAX_MOVE_SPEED = 16f;

        /// <summary>
        /// Increments added to velocity.X on each update the stick is held, chosen by ground, air
        /// or free-fall state; they are not scaled by the elapsed time.
        /// </summary>
        private const float ACCEL_SPEED_GROUND = 1.75f;
        private const float ACCEL_SPEED_AIR = 1.55f;
        protected float ACCEL_SPEED_FREEFALL = 1.6f;

        /// <summary>
        /// Multipliers applied once per update while the stick is centred. On the ground a speed of
        /// 10 becomes 8.75, then 7.66, and so on until it drops to 0.2 or below and snaps to 0.
        /// </summary>
        private const float DEACCEL_SPEED_GROUND = 0.875f;
        private const float DEACCEL_SPEED_AIR = 0.905f;

        private const float DEACCEL_SPEED_FREFALL = 0.89f;

        /// <summary>
        /// Restored after every physics step. PlayerUpdate sets weight to 0 during dodges and free
        /// fall only for that frame's base update.
        /// </summary>
        protected float WEIGHT = 3f;
        /// <summary>
        /// Standing collision height. Whenever Height differs from it outside a dodge, PlayerUpdate
        /// restores it and runs a vertical tile check.
        /// </summary>
        private const int HEIGHT = 144;
        /// <summary>
        /// A ground jump sets velocity.Y to -25 outright rather than adding to it, so earlier
        /// vertical speed is discarded.
        /// </summary>
        protected float JUMP_POWER = 25f;
        /// <summary>
        /// Wall-jump launch: velocity.Y becomes -21 and velocity.X becomes 18 pointing away from
        /// the current horizontal direction. WALLJUMP_SPEED is also the fall speed above which a
        /// landing plays the heavier sound and dust.
        /// </summary>
        private const float WALLJUMP_POWER = 21f;
        private const float WALLJUMP_SPEED = 18f;
        /// <summary>
        /// Per-update multiplier used when |velocity.X| exceeds MAX_MOVE_SPEED outside free fall
        /// and dodges: 20 becomes 18.1, then 16.38, then 14.82, after which it no longer applies.
        /// </summary>
        private const float VEL_TOO_HIGH_DEACCEL_SPEED = 0.905f;

        /// <summary>
        /// Body lean in degrees used by PlayerDirection_Up when horizontal speed is above 8.
        /// </summary>
        private const int RUNNING_DEGREE_ANGLE = 16;
        /// <summary>
        /// Horizontal distance from the neck to each shoulder; also the width of the streak source
        /// rectangle in MakeParticle_Hurt.
        /// </summary>
        private const int SHOULDER_WIDTH = 14;

        /// <summary>
        /// Static, so every player shares it. The Energy setter sets it when energy reaches zero
        /// and clears it once energy rises above TIME_RESTRICTION_LIFTED_AT.
        /// </summary>
        private static bool slowTimeRestricted = false;
        public static bool SlowTimeRestricted
        {
            get { return slowTimeRestricted; }
        }

        /// <summary>
        /// Lower bound for this player's time speed, so the player keeps at least 47.5% speed
        /// however far global time is slowed.
        /// </summary>
        private const float MIN_PLAYER_TIME_SPEED = 0.475f;

        /// <summary>
        /// Milliseconds. A hit stuns for 300 and is followed by 500 of invincibility, both tracked
        /// in the single hurtTimer field.
        /// </summary>
        private const int HURT_INCAPACITATED_TIME = 300;
        private const int HURT_INVINCIBILITY_TIME = 500;

        /// <summary>
        /// A property that always returns true; the air-dodge and wall-jump branches still test it,
        /// so a subclass cannot switch wall jumps off by assigning a value.
        /// </summary>
        protected bool CAN_WALL_JUMP
        {
            get { return true; }
        }

        #endregion

        #region Stats

        #region Dynamic Properties

        /// <summary>
        /// Drives sprite mirroring, the forward vector and the default knockback direction.
        /// PlayerUpdate, TakeDamage, updateAnimations and SetFacingDirection all write it.
        /// </summary>
        private bool facingRight = true;
        public bool FacingRight
        {
            get { return facingRight; }
        }

        public void SetFacingDirection(bool isFacingRight)
        {
            this.facingRight = isFacingRight;
        }

        /// <summary>
        /// The sign encodes the state: positive counts down the stun, negative counts up through
        /// invincibility, zero is neutral. After a hit it goes from 300 down to 0, jumps to -500,
        /// then climbs back to 0.
        /// </summary>
        private float hurtTimer = 0f;
        /// <summary>
        /// A taunt lasts 750 ms. After it ends the timer keeps falling through zero for 800 ms of
        /// cooldown before another taunt can start.
        /// </summary>
        public const int TAUNT_TIME = 750;
        private const int TAUNT_COOLDOWN_TIME = 800;
        /// <summary>
        /// Positive while taunting, between -800 and 0 during cooldown, and held at exactly -800
        /// when ready.
        /// </summary>
        protected float tauntTimer = -TAUNT_COOLDOWN_TIME;
        protected float tauntAnimTimer = 0f;
        protected int tauntFrameX = 0;
        private bool inCutscene = false;

        /// <summary>
        /// The ground flag and vertical speed are captured before this frame's physics. Comparing
        /// them with the state after physics detects landing and leaving the ground.
        /// </summary>
        private bool previousOnGround;
        private float oldVelocityY;
        private PlayerState playerState;

        /// <summary>
        /// Static, so all players share one health value; it starts at the maximum of 80.
        /// </summary>
        private static int health = 80;
        public static int HealthBars
        {
            get { return 4; }
        }
        /// <summary>
        /// HealthBars times FPS (20, declared in the animation section) gives 4 × 20 = 80.
        /// </summary>
        public static int MaxHealth
        {
            get { return HealthBars * FPS; }
        }
        public static int Health
        {
            get { return health; }
            // Clamps to 0..MaxHealth. TakeDamage writes the field directly and does not use this
            // setter, so health can end below zero there.
            set
            {
                health = value;

                if (health <= 0)
                {
                    health = 0;
                }
                if (health > MaxHealth)
                {
                    health = MaxHealth;
                }
            }
        }

        /// <summary>
        /// Also static and shared; it starts full at 4 × 20 = 80.
        /// </summary>
        private static float energy = 4 * 20;
        /// <summary>
        /// Slow time, once locked at zero energy, stays locked until energy is above this value
        /// (60).
        /// </summary>
        protected static int TIME_RESTRICTION_LIFTED_AT = 3 * 20;
        public static int EnergyBars
        {
            get { return 4; }
        }
        public static float MaxEnergy
        {
            get { return EnergyBars * FPS; }
        }
        public static float Energy
        {
            get { return energy; }
            // Hysteresis: reaching 0 locks slow time, and only going above 60 unlocks it.
            // Recovering from 0 through 30 stays locked; at 60.2 it unlocks, and draining back to
            // 40 keeps it unlocked.
            set
            {
                energy = value;

                if (energy <= 0)
                {
                    energy = 0;
                    slowTimeRestricted = true;
                }
                if (energy > TIME_RESTRICTION_LIFTED_AT)
                {
                    slowTimeRestricted = false;
                }
                if (energy > MaxEnergy)
                {
                    energy = MaxEnergy;
                }
            }
        }

        #endregion

        #region Fixed Stats

        public float ENERGY_DRAIN_SPEED = 0.4f;
        public float ENERGY_RECOVER_SPEED = 0.22f;
        /// <summary>
        /// Energy charged once, on the first update of a slow-time press, divided by the player
        /// count: 1.75 with one player, 0.875 each with two.
        /// </summary>
        private float BULLET_TIME_INITIATION_COST = 1.75f;

        #endregion

        #endregion

        #region Actions

        public ReflectType AttackType
        {
            get { return attackType; }
        }
        protected ReflectType attackType;

        /// <summary>
        /// Grants a short invincibility when called, but only if the player is neutral or already
        /// within the last 60 ms of invincibility. A stunned player, or one with more invincibility
        /// left, is unchanged: -20 becomes -60, 0 becomes -60, -300 stays -300.
        /// </summary>
        public void Alert_ReflectedBigAttack()
        {
            if (hurtTimer <= 0 && hurtTimer >= -60)
            {
                hurtTimer = -60;
            }
        }

        /// <summary>
        /// Receives the raw right-stick vector from the replay frame. PlayerUpdate calls this on
        /// every update that vector is nonzero, with no threshold.
        /// </summary>
        private void FireWeapon(Vector2 shotDirection)
        {
            weaponEngine.Fire_Primary(shotDirection);
        }

        private void AltFireWeapon()
        {
            weaponEngine.Fire_Alternate();
        }

        /// <summary>
        /// The dodge direction comes from the left stick of the current replay frame, so replaying
        /// the frames reproduces the same dodge.
        /// </summary>
        protected virtual void Dodge_Initiate()
        {
            this.DodgeEngine.InitiateCurrentDodge(this.CurrentReplayData.GetThumbstickVector_Left());
        }

        /// <summary>
        /// Called on every update while a dodge is active, right after velocity has been set to the
        /// dodge vector; empty here.
        /// </summary>
        protected virtual void Dodge_Persist() { }

        #endregion

        #region Controller

        /// <summary>
        /// In co-op the second player uses the controller mapped for player two; in every other
        /// case, single player included, the player-one mapping is returned.
        /// </summary>
        public PlayerIndex GetControllerIndex()
        {
            if (Game1.IsCoop && this == Game1.PlayerTwo)
            {
                return MIRIZOInputEngine.PlayerIndex_PlayerTwo;
            }

            return MIRIZOInputEngine.PlayerIndex_PlayerOne;
        }

        public static float CAM_PUSH_SPEED
        {
            get { return 0.009f; }
        }

        #endregion

        #region Time Speed

        /// <summary>
        /// Clamps the global time speed into [0.475, 1]: a global speed of 0.2 gives the player
        /// 0.475, and 1.3 gives 1.
        /// </summary>
        public override float GetEntityTimeSpeed()
        {
            return MathHelper.Clamp(MIRIZOTimeEngine.TimeSpeed, MIN_PLAYER_TIME_SPEED, 1f);
        }

        #endregion

        #region Hurt / Die / Invincible

        /// <summary>
        /// Raw read and write access to the hurt timer for subclasses. It bypasses the sign
        /// conventions that TakeDamage and PlayerUpdate keep, so a value written here is read with
        /// those meanings.
        /// </summary>
        protected float HurtTimer_WHITEONLY
        {
            get { return hurtTimer; }
            set
            {
                hurtTimer = value;
            }
        }

        /// <summary>
        /// True only during the positive stun phase after a hit.
        /// </summary>
        public bool IsHurt
        {
            get 
            {
                if (hurtTimer > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True during the post-stun window and after Alert_ReflectedBigAttack. TakeDamage ignores
        /// hits while this or IsHurt holds.
        /// </summary>
        public bool IsInvincible
        {
            get
            {
                if (hurtTimer < 0)
                {
                    return true;
                }

                return false;                    
            }            
        }

        /// <summary>
        /// A hit taken above this health stops at it instead of killing; only a hit taken at or
        /// below it can bring health to zero.
        /// </summary>
        protected int MIN_HEALTH_BEFORE_DEATH
        {
            get { return 2; }
        }

        /// <summary>
        /// Applies a hit unless the player is already stunned or invincible. It scales damage by
        /// difficulty, lowers the shared health with a last-hit margin, stuns for 300 ms, knocks
        /// the player away from the instigator, and then either dies or plays hurt effects. The
        /// one-tick hitbox and animation updates at the end switch hitboxes and pose to the hurt
        /// state within the same frame.
        /// </summary>
        public void TakeDamage(int damage, int knockback, Vector2? instigatorPosition = null)
        {
            if (IsHurt || IsInvincible)
            {
                return;
            }

            MIRIZORumbleEngine.RumbleController(GetControllerIndex(), 250, new Vector2(0.95f, 0.95f));

            // The int cast truncates toward zero: 15 damage with a 0.5 modifier becomes 7.
            damage = (int)(damage * MIRIZODifficultyEngine.PlayerDamageModifier);

            MIRIZOStatsEngine.Alert_PlayerTookDamage(damage);

            if (!MIRIZOCheatEngine.InfiniteHealth)
            {
                // Last-hit margin: from 10 health a 20-damage hit leaves 2 (not -10) and adds 10
                // lag frames. Another 20-damage hit at 2 drops health to -18, and die runs below.
                if (health > MIN_HEALTH_BEFORE_DEATH)
                {
                    health -= damage;

                    if (health <= MIN_HEALTH_BEFORE_DEATH)
                    {
                        health = MIN_HEALTH_BEFORE_DEATH;

                        GameState_Playing.GetInstance().AddLagFrames(10);
                    }
                }
                else
                {
                    health -= damage;
                }
            }

            // Any taunt is cancelled, and -TAUNT_COOLDOWN_TIME is the ready value, so the player
            // can taunt again once the stun ends.
            tauntTimer = -TAUNT_COOLDOWN_TIME;

            // Both the dodge and the weapon are interrupted on every accepted hit; the dodge is
            // interrupted a second time after the effects below have run.
            dodgeEngine.Interrupt();
            weaponEngine.Interrupt();

            this.hurtTimer = HURT_INCAPACITATED_TIME;

            // Base knockback points up and to the right: knockback 20 gives about (17.9, -8.9).
            // The X sign is flipped below when the instigator is on the right.
            velocity = (MIRIZOUtility.SafeNormalize(new Vector2(2, -1)) * knockback);

            Vector2 instigatorPos;
            // With no instigator given, one is placed one tile ahead in the facing direction, so
            // the player is knocked backwards. Only the X of this position is compared.
            if (instigatorPosition == null)
            {
                if (FacingRight)
                {
                    instigatorPosition = new Vector2(this.Center.X + GameState_Playing.TILE_SIZE, 0);
                }
                else
                {
                    instigatorPosition = new Vector2(this.Center.X - GameState_Playing.TILE_SIZE, 0);
                }
            }

            instigatorPos = instigatorPosition.Value;

            // The player turns toward the instigator and is pushed away from it. An instigator to
            // the right sets facingRight and a negative X velocity; at the same X or to the left,
            // the player faces left and keeps the positive push.
            if (instigatorPos.X > Center.X)
            {
                facingRight = true;

                velocity.X *= -1;
            }
            else
            {
                facingRight = false;
            }

            MIRIZOStyleEngine.Alert_PlayerHurt();

            GameState_Playing.Camera.Shake(32, 0.925f);

            // Health was changed through the field above, so this check sees any negative value
            // the hit left.
            if (health <= 0)
            {
                die();
            }
            else
            {
                playSound_hurt();

                MakeParticle_Hurt();
            }

            this.DodgeEngine.Interrupt();

            //Forces the player's hitbox to update 1 tick into the future (to prevent hitboxes remaining offscreen, etc.):
            HitboxEngine.Update(1);
            //Forces the player's animations to update 1 tick into the future:
            updateAnimations(1f);
        }

        /// <summary>
        /// Spawns the death particles and sound, then switches at once to the game-over state with
        /// an instant transition.
        /// </summary>
        private void die()
        {
            spawnDeathParticles();

            playSound_death();

            MIRIZOGameStateEngine.ChangeGameState(GameState_GameOver.GetInstance(), Transition_Instant.GetInstance());
        }

        /// <summary>
        /// Two crossed flash sprites at the center, plus 16 shards placed 64 to 255 pixels out
        /// along random directions, each moving outward at 12 to 23 per update with a random scale
        /// from 3.2 to 6.3.
        /// </summary>
        protected void spawnDeathParticles()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center, Vector2.Zero, 0, new Rectangle(462, 159, 52, 64), null, Color.White, 255, 0, 0, 0, 12, 0.75f, 0, 0, false, 0, -1, false, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center, Vector2.Zero, 0, new Rectangle(462, 159, 52, 64), null, Color.White, 255, 0, (float)(Math.PI / 2), 0, 8, 0.75f, 0, 0, false, 0, -1, false, false);

            int numShards = 16;

            Vector2 direction = Vector2.Zero;
            for (int i = 0; i < numShards; i++)
            {
                direction = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (direction * Game1.RandomNumber.Next(2 * 32, 8 * 32)), direction * Game1.RandomNumber.Next(12, 24), 0, new Rectangle(2 * 144, 3 * 54, 12, 12), null, Color.White, 255, 0, 0, 0, Game1.RandomNumber.Next(32, 64) * 0.1f, 0.75f, 0, 0, false, 0, -1, false, false);
            }
        }

        #endregion

        #region Taunt

        public bool InTaunt
        {
            get
            {
                if (tauntTimer > 0)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// True only once the timer has fallen to -TAUNT_COOLDOWN_TIME or below; PlayerUpdate holds
        /// it there once it gets there.
        /// </summary>
        private bool IsTauntReady
        {
            get
            {
                if (tauntTimer > -TAUNT_COOLDOWN_TIME)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Starts a taunt only when on the ground or in free fall, not hurt, not dodging, not
        /// already taunting and past the cooldown. Horizontal motion stops; in free fall vertical
        /// motion stops too, so the player hangs in place.
        /// </summary>
        protected virtual void taunt_Initiate()
        {
            if (IsHurt || InTaunt || DodgeEngine.InDodge || (!OnGround && (PlayerState != Bleed_II.PlayerState.FreeFall)) || !IsTauntReady)
            {
                return;
            }

            PlaySound_taunt();

            tauntFrameX = 0;
            tauntTimer = TAUNT_TIME;
            tauntAnimTimer = 0;

            velocity.X = 0;

            if (PlayerState == Bleed_II.PlayerState.FreeFall)
            {
                velocity.Y = 0;
            }
        }

        /// <summary>
        /// Called on each update while InTaunt is true, after the timer has been decremented;
        /// subclasses advance tauntFrameX and tauntAnimTimer here, which Draw reads.
        /// </summary>
        protected virtual void taunt_Animate(float elapsedTimeMilliseconds) { }

        /// <summary>
        /// Not called from this class; subclasses can call it, for example from taunt_Animate, to
        /// report the taunt to the style engine and play the reflect effect.
        /// </summary>
        protected void taunt_AlertStyleEngineAndPlayFX()
        {
            MIRIZOStyleEngine.Alert_PlayerTaunted();

            GameState_Playing.GetInstance().PlayReflectEffect();
        }

        #endregion

        public bool InCutscene
        {
            get { return inCutscene; }
        }

        /// <summary>
        /// Sets the cutscene flag for a single update: PlayerUpdate clears it at the end of its
        /// cutscene branch, so it must be called again before each update for the state to last.
        /// HUD letterboxing is requested only when isLetterboxed is true.
        /// </summary>
        public void MarkAs_InCutscene(bool isLetterboxed = true)
        {
            if (isLetterboxed)
            {
                IJCHUDEngine.Alert_InCutscene();
            }

            inCutscene = true;
        }

        #region Particles

        /// <summary>
        /// Default tint for the smoke, dodge-blast and teleport particles; subclasses may assign
        /// another colour.
        /// </summary>
        protected Color particleColour = new Color(255, 128, 255);
        public Color ParticleColour
        {
            get { return particleColour; }
        }

        /// <summary>
        /// Two sprites at the center: a ring tinted with particleColour, and a white shape rotated
        /// to the given direction.
        /// </summary>
        public virtual void MakeParticle_DodgeBlast(Vector2 direction)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(2 * 78, 1 * 52, 52, 52), null, particleColour, 255, 24, 0, 0, 3, 1.1f, 1 * 1, 0, false, 0, -1, true, false);

            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(5 * 68, 5 * 15, 66, 75), new Vector2(34, 45), Color.White, 255, 24, MIRIZOUtility.Vector2ToRadians(direction), 0, 4, 1.05f, 1 * 1, 0, false, 0, -1, true, false);
        }

        /// <summary>
        /// Two puffs, one tinted and one white, are spawned at the same spot with one shared random
        /// angle, so they stay aligned as one smoke sprite.
        /// </summary>
        public virtual void MakeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, bool inBackground, byte alpha = 255, float fadeSpeed = 0, float scaleFactor = 1)
        {
            float angle = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, particleVelocity, 0, new Rectangle(1 * 52, 0 * 26, 26, 26), null, particleColour, alpha, fadeSpeed, angle, 0, 4, scaleFactor, 4 * 4, 6, true, 0, -1, inBackground, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, particleVelocity, 0, new Rectangle(1 * 52, 6 * 29, 26, 26), null, Color.White, alpha, fadeSpeed, angle, 0, 4, scaleFactor, 4 * 4, 3, true, 0, -1, inBackground, false);
        }

        /// <summary>
        /// Placed 64 pixels behind the player along PlayerDirection_Forward and rotated to the
        /// current velocity.
        /// </summary>
        public virtual void MakeParticle_DodgeTrail()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center - PlayerDirection_Forward * 64, Vector2.Zero, 0, new Rectangle(406, 53, 40, 53), null, Color.White, 160, 24, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4, 1.1f, 40, 1, false, 0, -1, true, false);
        }

        /// <summary>
        /// A tinted blast and a white blast stacked at the center at the same scale, which defaults
        /// to 5.
        /// </summary>
        public virtual void MakeParticle_TeleportBlast(bool inBackground = false, float scale = 5f)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(0, 1 * 52, 52, 52), null, particleColour, 255, 0, 0, 0, scale, 1f, 4 * 10, 4, true, 0, -1, inBackground, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(0, 200, 52, 52), null, Color.White, 255, 0, 0, 0, scale, 1f, 4 * 10, 4, true, 0, -1, inBackground, false);
        }

        /// <summary>
        /// Spawned 40 pixels below the center with a random rotation.
        /// </summary>
        protected virtual void MakeParticle_WallKick()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(0, 40), Vector2.Zero, 0, new Rectangle(0, 252, 32, 32), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2()), 0, 4, 1, 4 * 6, 2, true, 0, -1, false, false);
        }

        /// <summary>
        /// A teleport blast in the background plus five coloured smoke puffs 12 to 47 pixels from
        /// the center, drifting outward at 4 to 8 per update.
        /// </summary>
        public void MakeParticle_Respawn()
        {
            MakeParticle_TeleportBlast(true);

            Vector2 direction = Vector2.Zero;
            for (int i = 0; i < 5; i++)
            {
                float displacement = Game1.RandomNumber.Next(12, 48);
                int velocityMagnitude = Game1.RandomNumber.Next(4, 9);

                direction = MIRIZOUtility.GetRandomVector2();
                float angle = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

                MakeParticle_ColouredSmoke(Center + direction * displacement, direction * velocityMagnitude, true, 255, 0, 1);
            }
        }

        /// <summary>
        /// Eight shards like the death burst but closer (32 to 127 pixels out) and larger, plus
        /// four streaks spread evenly around the circle with random jitter and speed.
        /// </summary>
        public virtual void MakeParticle_Hurt()
        {
            Vector2 direction = Vector2.Zero;
            int i;

            for (i = 0; i < 8; i ++)
            {
                direction = MIRIZOUtility.GetRandomVector2();

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + (direction * Game1.RandomNumber.Next(32, 128)), direction * Game1.RandomNumber.Next(12, 24), 0, new Rectangle(2 * 144, 3 * 54, 12, 12), null, Color.White, 255, 0, 0, 0, Game1.RandomNumber.Next(50, 120) * 0.1f, 0.7f, 0, 0, false, 0, -1, false, false);
            }

            float numShards = 4;
            float randomVelocity = 4;
            float angle = 0;
            for (i = 0; i < numShards; i++)
            {
                randomVelocity = Game1.RandomNumber.Next(200, 400) * 0.01f;
                // numShards is a float, so the circle splits into 90° sectors with up to ±45° of
                // jitter (Next excludes its upper bound): shard 2 lands between 135° and 224°.
                angle = MathHelper.ToRadians(((360 / numShards) * i) + Game1.RandomNumber.Next(-(int)(180 / numShards), (int)(180 / numShards)));

                MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center, Vector2.Zero, 0, new Rectangle(418, 223, SHOULDER_WIDTH, 78), new Vector2(7, 78), Color.White, 255, 0, angle, 0, randomVelocity, 1, 64, 4, true, 0, -1, false, false);
            }
        }


        /// <summary>
        /// One puff 24 pixels above the bottom edge, drifting 2 per update opposite to the facing
        /// direction, with its spin mirrored by facing.
        /// </summary>
        public void MakeParticle_RunDust(bool inBackground = false)
        {
            float particleWindSpeed = 2;
            Vector2 particleWindDirection = new Vector2(-particleWindSpeed, 0);
            float particleAngularAccel = 3 * 2;

            if (!FacingRight)
            {
                particleWindDirection.X *= -1;
                particleAngularAccel *= -1;
            }

            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Center.X, MaxY - 24), particleWindDirection, -0.3f, new Rectangle(131 + 131, 2 * 118, 18, 18), null, Color.White, 128, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), particleAngularAccel, 4, 1, 24, 7, true, 0, -1, false, false);
        }

        /// <summary>
        /// Four puffs at the feet: two spreading left and right with opposite spins, and two
        /// following the velocity direction at speeds 8 and 3.
        /// </summary>
        public void MakeParticle_JumpDust(bool inBackground = false)
        {
            float particleWindSpeed = 5;

            //To the Left.
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Center.X - 4, MaxY - 24), new Vector2(-particleWindSpeed, 0), -0.3f, new Rectangle(131 + 131, 2 * 118, 18, 18), null, Color.White, 128, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 6, 4, 1, 50, 7, true, 0, -1, false, false);
            //To the Right.
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Center.X + 4, MaxY - 24), new Vector2(particleWindSpeed, 0), -0.3f, new Rectangle(131 + 131, 2 * 118, 18, 18), null, Color.White, 128, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), -6, 4, 1, 50, 7, true, 0, -1, false, false);

            //In the direction of the player's velocity at over normal speed.
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Center.X, MaxY - 24), MIRIZOUtility.SafeNormalize(Velocity) * 8, -0.3f, new Rectangle(131 + 131, 2 * 118, 18, 18), null, Color.White, 128, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), -4, 4, 1, 50, 7, true, 0, -1, false, false);
            //In the direction of the player's velocity at normal speed.
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Center.X, MaxY - 24), MIRIZOUtility.SafeNormalize(Velocity) * 3, -0.3f, new Rectangle(131 + 131, 2 * 118, 18, 18), null, Color.White, 128, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 3, 4, 1, 50, 7, true, 0, -1, false, false);
        }

        /// <summary>
        /// Only the left and right puffs; the two velocity-following puffs of the jump dust are
        /// left out.
        /// </summary>
        public void MakeParticle_LandDust()
        {
            float particleWindSpeed = 5;

            //To the Left.
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Center.X - 4, MaxY - 24), new Vector2(-particleWindSpeed, 0), -0.3f, new Rectangle(131 + 131, 2 * 118, 18, 18), null, Color.White, 128, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 6, 4, 1, 50, 7, true, 0, -1, false, false);
            //To the Right.
            MIRIZOParticleEngine.GetInstance().MakeParticle(new Vector2(Center.X + 4, MaxY - 24), new Vector2(particleWindSpeed, 0), -0.3f, new Rectangle(131 + 131, 2 * 118, 18, 18), null, Color.White, 128, 0, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), -6, 4, 1, 50, 7, true, 0, -1, false, false);
        }

        #endregion

        /// <summary>
        /// Movement mode read throughout the update. FreeFall switches to four-way steering, zero
        /// weight and no pass-through floors; ForcedRun forces the running animation and facing
        /// right.
        /// </summary>
        public PlayerState PlayerState
        {
            get { return playerState; }
            set { playerState = value; }
        }

        /// <summary>
        /// The byte form matches CurrentWeapon and CurrentDodge in the replay frames, which
        /// PlayerUpdate casts back and applies on every update.
        /// </summary>
        public byte GetCurrentWeapon()
        {
            return (byte)WeaponEngine.GetCurrentWeaponType();
        }
        private void setCurrentWeapon(byte weaponType)
        {
            this.WeaponEngine.SetWeapon((PlayerWeaponType)weaponType);
        }

        public byte GetCurrentDodge()
        {
            return (byte)DodgeEngine.GetCurrentDodgeType();
        }
        private void setCurrentDodge(byte dodgeType)
        {
            this.DodgeEngine.SetDodge((PlayerDodgeType)dodgeType);
        }

        /// <summary>
        /// The frame from the previous update; a "just pressed" check is down in the current frame
        /// and not down in this one.
        /// </summary>
        private MIRIZOReplayEngine.ReplayFrameData previousReplayData = new MIRIZOReplayEngine.ReplayFrameData();
        public MIRIZOReplayEngine.ReplayFrameData PreviousReplayData
        {
            get { return previousReplayData; }
        }

        private MIRIZOReplayEngine.ReplayFrameData currentReplayData = new MIRIZOReplayEngine.ReplayFrameData();
        public MIRIZOReplayEngine.ReplayFrameData CurrentReplayData
        {
            get { return currentReplayData; }
        }
        /// <summary>
        /// Main per-frame entry. The order matters: frames shift first, then cutscene handling,
        /// timers, movement and firing, slow time, box sizing, physics, co-op pushing, landing
        /// effects, animation, and finally weapon switching from live input.
        /// </summary>
        public virtual void PlayerUpdate(float elapsedTimeMilliseconds, MIRIZOReplayEngine.ReplayFrameData newReplayData)
        {
            // The old current frame becomes the previous one before the new frame is stored, so
            // every press check in this update compares newReplayData with the frame before it.
            this.previousReplayData = this.currentReplayData;
            this.currentReplayData = newReplayData;

            // The weapon and dodge types are taken from the frame on every update, so a replay
            // reproduces loadout changes made while it was recorded.
            setCurrentWeapon(CurrentReplayData.CurrentWeapon);
            setCurrentDodge(CurrentReplayData.CurrentDodge);

            Vector2 leftThumb = this.currentReplayData.GetThumbstickVector_Left();
            Vector2 rightThumb = this.currentReplayData.GetThumbstickVector_Right();

            // Cutscene branch: clears taunt and yell, stops dodge and weapon, raises global time
            // speed by 0.075 and lowers camera push by 0.0125 on each update, then runs animation,
            // physics and hitboxes with no input handling.
            if (InCutscene)
            {
                //Remove aftereffects of modifier powers:
                tauntTimer = 0;
                yellTimer = 0;

                this.DodgeEngine.Interrupt();
                this.WeaponEngine.Interrupt();

                MIRIZOStyleEngine.Persist();

                MIRIZOTimeEngine.TimeSpeed += 0.075f;
                GameState_Playing.Camera.PushPercent -= 0.0125f;
                
                updateAnimations(elapsedTimeMilliseconds);
                base.Update(elapsedTimeMilliseconds);
                hitboxEngine.Update(elapsedTimeMilliseconds);

                // The flag lasts one update; without another MarkAs_InCutscene call, the next
                // update takes the normal path.
                inCutscene = false;

                return;
            }

            // The weapon engine updates on every non-cutscene frame, including while hurt or
            // taunting.
            weaponEngine.Update(elapsedTimeMilliseconds);

            #region Taunt and Hurt/Invincible Timers

            // The stun counts down, and crossing zero switches straight to the invincibility
            // value. Overshoot is dropped: 10 left with a 16 ms frame becomes -500, not -506.
            if (hurtTimer > 0)
            {
                hurtTimer -= elapsedTimeMilliseconds;

                if (hurtTimer <= 0)
                {
                    hurtTimer = -HURT_INVINCIBILITY_TIME;
                }
            }
            else if (hurtTimer < 0)
            {
                // Invincibility counts up and is clamped at 0: -8 plus 16 gives 0.
                hurtTimer += elapsedTimeMilliseconds;

                if (hurtTimer >= 0)
                {
                    hurtTimer = 0;
                }
            }

            // While not ready, the timer always decreases: first through the taunt (positive),
            // then through the cooldown (negative). When it first reaches -800 or less it is set
            // to exactly -800.
            if (!IsTauntReady)
            {
                tauntTimer -= elapsedTimeMilliseconds;

                if (InTaunt)
                {
                    taunt_Animate(elapsedTimeMilliseconds);
                }
                else if (IsTauntReady)
                {
                    tauntTimer = -TAUNT_COOLDOWN_TIME;
                }

                // Being hurt, or airborne outside free fall, ends a taunt or its cooldown at once
                // by restoring the ready value.
                if (IsHurt || (!OnGround && (PlayerState != Bleed_II.PlayerState.FreeFall)))
                {
                    tauntTimer = -TAUNT_COOLDOWN_TIME;
                }
            }
            else if (currentReplayData.IsTauntButtonDown() && !previousReplayData.IsTauntButtonDown() && !currentReplayData.WasJustInMenu())
            {
                // A taunt is attempted only on a fresh press that did not come from a menu;
                // taunt_Initiate applies its own checks.
                taunt_Initiate();
            }

            #endregion

            // Movement, dodging and firing are all skipped while stunned or taunting; the else
            // branch below only applies light horizontal friction.
            if (!IsHurt && !InTaunt)
            {
                dodgeEngine.Update(elapsedTimeMilliseconds);

                // A fresh jump press in the air becomes a dodge unless a wall jump is possible (on
                // a wall and not in free fall); the wall jump itself is handled further down.
                if (!currentReplayData.WasJustInMenu() && currentReplayData.IsJumpButtonDown() && !previousReplayData.IsJumpButtonDown() && !OnGround)
                {
                    if (!CAN_WALL_JUMP || !OnWall || PlayerState == Bleed_II.PlayerState.FreeFall)
                    {
                        Dodge_Initiate();
                    }
                }

                // During a dodge the dodge vector replaces the velocity on every update, so stick
                // input is ignored until the dodge ends.
                if (dodgeEngine.InDodge)
                {

                    velocity = dodgeEngine.DodgeVector;

                    Dodge_Persist();
                }
                else
                {
                    #region Horizontal Movement

                    // Horizontal acceleration depends on the mode. On the ground and in free fall,
                    // facing turns with the stick; in ordinary air it does not, so the player can
                    // drift backwards while still facing forward.
                    if (leftThumb.X > THUMBSTICK_MIN_THRESHHOLD)
                    {
                        if (PlayerState == Bleed_II.PlayerState.FreeFall)
                        {
                            if (!this.DodgeEngine.InDodge)
                            {
                                facingRight = true;
                            }

                            velocity.X += ACCEL_SPEED_FREEFALL;
                        }

                        else if (onGround)
                        {
                            if (!this.DodgeEngine.InDodge)
                            {
                                facingRight = true;
                            }

                            // feetFrameY 4 is the row updateAnimations uses when standing, and
                            // velocity.X is still exactly 0, so run dust spawns only on the first
                            // update of a run started from rest.
                            if (feetFrameY == 4)
                            {
                                if (Velocity.X == 0)
                                {
                                    MakeParticle_RunDust();
                                }
                            }

                            velocity.X += ACCEL_SPEED_GROUND;
                        }
                        else
                        {
                            velocity.X += ACCEL_SPEED_AIR;
                        }
                    }
                    else if (leftThumb.X < -THUMBSTICK_MIN_THRESHHOLD)
                    {
                        if (PlayerState == Bleed_II.PlayerState.FreeFall)
                        {
                            if (!this.DodgeEngine.InDodge)
                            {
                                facingRight = false;
                            }

                            velocity.X -= ACCEL_SPEED_FREEFALL;
                        }

                        else if (onGround)
                        {
                            if (!this.DodgeEngine.InDodge)
                            {
                                facingRight = false;
                            }

                            if (feetFrameY == 4)
                            {
                                if (Velocity.X == 0)
                                {
                                    MakeParticle_RunDust();
                                }
                            }

                            velocity.X -= ACCEL_SPEED_GROUND;
                        }
                        else
                        {
                            velocity.X -= ACCEL_SPEED_AIR;
                        }
                    }
                    //If the thumbstick X value is not high enough or the player isn't moving the thumbstick left or right at all:
                    else
                    {
                        // The difference is v × factor − v, so adding it leaves v × factor: in the
                        // air, 10 × 0.905 = 9.05.
                        float deaccelSpeedDifference = 0;

                        if (PlayerState == Bleed_II.PlayerState.FreeFall)
                        {
                            deaccelSpeedDifference = Velocity.X * DEACCEL_SPEED_FREFALL - Velocity.X;
                        }
                        else if (onGround)
                        {
                            deaccelSpeedDifference = Velocity.X * DEACCEL_SPEED_GROUND - Velocity.X;
                        }
                        else
                        {
                            deaccelSpeedDifference = Velocity.X * DEACCEL_SPEED_AIR - Velocity.X;
                        }

                        velocity.X += deaccelSpeedDifference;

                        // Decay only approaches zero, so speeds of 0.2 or less snap to 0 to bring
                        // the player to a real stop.
                        if (Math.Abs(Velocity.X) <= 0.2f)
                        {
                            velocity.X = 0;
                        }
                    }

                    #endregion

                    #region Vertical Movement

                    //If not in free-fall, let the gravity natural do its thing (instead of a constant increment/decrement).
                    if (PlayerState == Bleed_II.PlayerState.FreeFall)
                    {
                        // In free fall the stick steers vertically with the same 1.6 acceleration,
                        // and a centred stick decays speed by 0.89 per update, snapping to 0 at
                        // 0.05 or below. Outside free fall vertical speed is left to the base
                        // physics.
                        if (leftThumb.Y > THUMBSTICK_MIN_THRESHHOLD)
                        {
                            velocity.Y += ACCEL_SPEED_FREEFALL;
                        }
                        else if (leftThumb.Y < -THUMBSTICK_MIN_THRESHHOLD)
                        {
                            velocity.Y -= ACCEL_SPEED_FREEFALL;
                        }
                        else
                        {
                            float deaccelSpeedDifference = 0;

                            deaccelSpeedDifference = Velocity.Y * DEACCEL_SPEED_FREFALL - Velocity.Y;

                            velocity.Y += deaccelSpeedDifference;

                            if (Math.Abs(Velocity.Y) <= 0.05f)
                            {
                                velocity.Y = 0;
                            }
                        }
                    }

                    // A ground jump fires on the press update. In the air only a wall jump is
                    // handled here, because presses with no usable wall already became dodges
                    // above.
                    if (!currentReplayData.WasJustInMenu() && currentReplayData.IsJumpButtonDown() && !previousReplayData.IsJumpButtonDown())
                    {
                        if (onGround)
                        {
                            velocity.Y = -JUMP_POWER;

                            PlayEnvironmentalSound_Jump(AudioCenter);
                            PlaySound_Jump();
                            MakeParticle_JumpDust();
                        }
                        else
                        {
                            if (CAN_WALL_JUMP && OnWall && !(PlayerState == Bleed_II.PlayerState.FreeFall))
                            {
                                // Moving right at 5 into a wall gives an X direction of 1, then ×
                                // -18 = -18 (leaping left). Standing still and facing right gives
                                // 0.6 × -18 = -10.8.
                                velocity.Y = -WALLJUMP_POWER;

                                if (Velocity.X != 0)
                                {
                                    // Reduces X to +1 or -1, keeping only its sign.
                                    velocity.X /= Math.Abs(velocity.X);
                                }
                                else
                                {
                                    if (!facingRight)
                                    {
                                        velocity.X = -0.6f;
                                    }
                                    else
                                    {
                                        velocity.X = 0.6f;
                                    }
                                }

                                velocity.X *= -WALLJUMP_SPEED;

                                // After the wall jump, facing follows any nonzero stick X, without
                                // the 0.5 threshold used for acceleration.
                                if (leftThumb.X > 0)
                                {
                                    facingRight = true;
                                }
                                else if (leftThumb.X < 0)
                                {
                                    facingRight = false;
                                }

                                PlayEnvironmentalSound_WallJump(AudioCenter);
                                PlaySound_Jump();
                                this.MakeParticle_WallKick();
                            }
                        }
                    }

                    //If the Player has stopped pressing jump in mid-air, have him fall a little faster:
                    if (PlayerState != Bleed_II.PlayerState.FreeFall && velocity.Y <= -5 && !currentReplayData.IsJumpButtonDown())
                    {
                        // When jump is released while rising faster than 5, each update cuts the
                        // upward speed by 25%: -20 → -15 → -11.25 → -8.44 → -6.33 → -4.75, where
                        // it stops applying.
                        velocity.Y *= 0.75f;
                    }

                    #endregion
                }

                #region Max Move Speeds

                //Don't let the players move too fast:
                if (PlayerState == Bleed_II.PlayerState.FreeFall)
                {
                    // Free fall caps total speed while keeping its direction. The cap is 16 ×
                    // 0.925 = 14.8 normally, or 67.5% of the current dodge's own speed during a
                    // dodge; a vector of length 20 is rescaled down to the cap.
                    float maxSpeed_Move = MAX_MOVE_SPEED * 0.925f;
                    float maxSpeed_Dodge = this.DodgeEngine.CurrentDodge.DodgeSpeed.Length() * 0.675f;

                    if (dodgeEngine.InDodge)
                    {
                        if (Velocity.Length() > maxSpeed_Dodge)
                        {
                            this.Velocity = MIRIZOUtility.SafeNormalize(this.Velocity) * maxSpeed_Dodge;
                        }
                    }
                    else
                    {
                        if (Velocity.Length() > maxSpeed_Move)
                        {
                            this.Velocity = MIRIZOUtility.SafeNormalize(this.Velocity) * maxSpeed_Move;
                        }
                    }
                }
                else if (!dodgeEngine.InDodge)
                {
                    // Outside free fall and dodges only horizontal speed is limited, and only
                    // softly (see VEL_TOO_HIGH_DEACCEL_SPEED); vertical speed is not capped here.
                    if (Math.Abs(Velocity.X) > MAX_MOVE_SPEED)
                    {
                        velocity.X *= VEL_TOO_HIGH_DEACCEL_SPEED;
                    }
                }

                #endregion

                // Any nonzero right-stick vector in the frame fires; no threshold is applied at
                // this point.
                if (rightThumb != Vector2.Zero)
                {
                    FireWeapon(rightThumb);
                }

                // Alternate fire triggers on the press only, not while the button is held.
                if (CurrentReplayData.IsAltFireButtonDown() && !PreviousReplayData.IsAltFireButtonDown())
                {
                    AltFireWeapon();
                }
            }
            else
            {
                // While stunned or taunting, X velocity decays by 2.5% per update: a knockback X
                // of 17.9 falls to about 13.9 after ten updates.
                velocity.X *= 0.975f;
            }

            // Slow time runs on every update the button is held, even while hurt or taunting,
            // unless an energy lockout is in effect.
            if (!slowTimeRestricted)
            {
                if (currentReplayData.IsSlowTimeButtonDown())
                {
                    BulletTimeBehaviour();
                }
            }

            // Captured before the physics steps below, so the landing and slope checks compare
            // these with the results.
            previousOnGround = OnGround;
            oldVelocityY = this.Velocity.Y;

            #region Handle Ducking

            // Pass-through floors and weight are worked out again on each update. Both are off
            // during dodges and free fall, and weight goes back to WEIGHT right after the physics
            // steps.
            collidesWithPassThruTiles = true;

            if (this.DodgeEngine.InDodge || PlayerState == Bleed_II.PlayerState.FreeFall)
            {
                collidesWithPassThruTiles = false;
                weight = 0;
            }

            #endregion

            #region Heights / Vertical Tile Check

            // A dodge shrinks the box to 80. When the dodge ends the box grows back to 144, and
            // the vertical tile check pushes it out of any floor or ceiling tile it now overlaps
            // before physics runs.
            if (this.DodgeEngine.InDodge)
            {
                Height = 80;
            }
            else
            {
                if (Height != HEIGHT)
                {
                    Height = HEIGHT;

                    performVerticalTileCheck();
                }
            }

            #endregion

            base.Update(elapsedTimeMilliseconds);

            //Provides a smoother dodge motion:
            if (this.DodgeEngine.InDodge)
            {
                // During a dodge, ExtraUpdates more physics steps run with the same elapsed time,
                // so the player covers 1 + ExtraUpdates steps of dodge motion per frame.
                for (int i = 0; i < this.DodgeEngine.ExtraUpdates; i++)
                {
                    base.Update(elapsedTimeMilliseconds);
                }
            }

            // Free fall never counts as grounded after physics, even if a floor collision set
            // onGround during it.
            if (PlayerState == Bleed_II.PlayerState.FreeFall)
            {
                onGround = false;
            }

            weight = WEIGHT;

            #region Correct Velocity After Hit Slope
            
            if (!dodgeEngine.InDodge)
            {
                if (previousOnGround && !onGround)
                {
                    // Integer division: 384 / 64 is 6 and 64 / 64 is 1. Leaving the ground outside
                    // a dodge with a downward speed above 6 resets it to 1. For example, running
                    // off a slope where the slope handler set velocity.Y to 24 leaves the ground
                    // at 1 instead.
                    if (Velocity.Y > 384 / 64)
                    {
                        velocity.Y = 64 / 64;
                    }
                }
            }

            #endregion

            HitboxEngine.Update(elapsedTimeMilliseconds);

            #region Co-Op puzzle support

            // In co-op each player is checked against both player slots; checkForPlayerCollisions
            // returns early for this player itself, so only the other player causes a push.
            if (Game1.IsCoop)
            {
                if (!this.DodgeEngine.InDodge && !OnWall && !IsHurt && !InCutscene)
                {
                    checkForPlayerCollisions(Game1.Player);
                    checkForPlayerCollisions(Game1.PlayerTwo);
                }
            }

            #endregion

            #region Landing

            // Landing volume scales with fall speed, clamped to 0.4..1 (a speed of 12 gives 0.5).
            // The voice sound and dust need a fall speed above 18.
            if (!previousOnGround && onGround)
            {
                PlayEnvironmentalSound_Land(this.AudioCenter, MathHelper.Clamp(Math.Abs(oldVelocityY) / 24f, 0.4f, 1f));

                if (oldVelocityY > (WALLJUMP_SPEED))
                {
                    PlaySound_Land();

                    MakeParticle_LandDust();
                }
            }

            #endregion

            updateAnimations(elapsedTimeMilliseconds);

            // playerColour goes back to white on every update, so a tint applied earlier in the
            // update lasts only until here.
            playerColour = Color.White;

            // Weapon switching reads live devices rather than the replay frame and is skipped
            // entirely while a replay is being watched.
            if (!MIRIZOReplayEngine.IsWatchingReplay)
            {
                // Player two uses only its gamepad; player one also accepts the configured
                // keyboard keys and the mouse wheel.
                if (Game1.IsCoop && this == Game1.PlayerTwo)
                {
                    if (MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious, MIRIZOInputEngine.gpsPlayerTwo) && MIRIZOInputEngine.IsButtonUp(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious, MIRIZOInputEngine.pgpsPlayerTwo))
                    {
                        SwitchWeapon_Previous();
                    }

                    if (MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext, MIRIZOInputEngine.gpsPlayerTwo) && MIRIZOInputEngine.IsButtonUp(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext, MIRIZOInputEngine.pgpsPlayerTwo))
                    {
                        SwitchWeapon_Next();
                    }

                    //Weapon Quick-Swap
                    if (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadUp, MIRIZOInputEngine.gpsPlayerTwo) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadUp, MIRIZOInputEngine.pgpsPlayerTwo))
                    {
                        // The else-if chain takes at most one quick-swap slot per update, with up,
                        // right, down and left mapped to slots 0 to 3.
                        WeaponEngine.SwitchWeapon_ByIndex(0);
                    }
                    else if (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadRight, MIRIZOInputEngine.gpsPlayerTwo) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadRight, MIRIZOInputEngine.pgpsPlayerTwo))
                    {
                        WeaponEngine.SwitchWeapon_ByIndex(1);
                    }
                    else if (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadDown, MIRIZOInputEngine.gpsPlayerTwo) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadDown, MIRIZOInputEngine.pgpsPlayerTwo))
                    {
                        WeaponEngine.SwitchWeapon_ByIndex(2);
                    }
                    else if (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadLeft, MIRIZOInputEngine.gpsPlayerTwo) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadLeft, MIRIZOInputEngine.pgpsPlayerTwo))
                    {
                        WeaponEngine.SwitchWeapon_ByIndex(3);
                    }
                }
                else
                {
                    // A lower scroll value than last frame selects the previous weapon, and a
                    // higher value selects the next one, so one wheel notch switches once.
                    if ((MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious, MIRIZOInputEngine.gpsPlayerOne) && MIRIZOInputEngine.IsButtonUp(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchPrevious, MIRIZOInputEngine.pgpsPlayerOne)) ||
                        ((Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_SwitchPrevious) && Game1.Pkbs.IsKeyUp(MIRIZOSaveGameEngine.CurrentData.Keys_Win_SwitchPrevious)) || (Game1.MouseState.ScrollWheelValue < Game1.PreviousMouseState.ScrollWheelValue)))
                    {
                        SwitchWeapon_Previous();
                    }

                    if ((MIRIZOInputEngine.IsButtonDown(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext, MIRIZOInputEngine.gpsPlayerOne) && MIRIZOInputEngine.IsButtonUp(MIRIZOSaveGameEngine.CurrentData.GamePad_Button_SwitchNext, MIRIZOInputEngine.pgpsPlayerOne) ||
                        ((Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_SwitchNext) && Game1.Pkbs.IsKeyUp(MIRIZOSaveGameEngine.CurrentData.Keys_Win_SwitchNext)) || (Game1.MouseState.ScrollWheelValue > Game1.PreviousMouseState.ScrollWheelValue))))
                    {
                        SwitchWeapon_Next();
                    }

                    //Weapon Quick-Swap
                    if ((Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap1) && Game1.Pkbs.IsKeyUp(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap1))
                        || (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadUp, MIRIZOInputEngine.gpsPlayerOne) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadUp, MIRIZOInputEngine.pgpsPlayerOne)))
                    {
                        WeaponEngine.SwitchWeapon_ByIndex(0);
                    }
                    else if ((Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap2) && Game1.Pkbs.IsKeyUp(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap2))
                        || (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadRight, MIRIZOInputEngine.gpsPlayerOne) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadRight, MIRIZOInputEngine.pgpsPlayerOne)))
                    {
                        WeaponEngine.SwitchWeapon_ByIndex(1);
                    }
                    else if ((Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap3) && Game1.Pkbs.IsKeyUp(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap3))
                        || (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadDown, MIRIZOInputEngine.gpsPlayerOne) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadDown, MIRIZOInputEngine.pgpsPlayerOne)))
                    {
                        WeaponEngine.SwitchWeapon_ByIndex(2);
                    }
                    else if ((Game1.Kbs.IsKeyDown(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap4) && Game1.Pkbs.IsKeyUp(MIRIZOSaveGameEngine.CurrentData.Keys_Win_QuickSwap4))
                        || (MIRIZOSaveGameEngine.CurrentData.DPadQuickSwap && MIRIZOInputEngine.IsButtonDown(MIRIZOInput_Button.DPadLeft, MIRIZOInputEngine.gpsPlayerOne) && MIRIZOInputEngine.IsButtonUp(MIRIZOInput_Button.DPadLeft, MIRIZOInputEngine.pgpsPlayerOne)))
                    {
                        WeaponEngine.SwitchWeapon_ByIndex(3);
                    }
                }
            }
        }

        #region Input

        /// <summary>
        /// Called on every update the slow-time button is held while slow time is not locked.
        /// Energy is charged only on the first update of a press, as the cost divided by the player
        /// count, unless the infinite-energy cheat is on. MIRIZOTimeEngine.SlowTime is called on
        /// each of those updates.
        /// </summary>
        protected virtual void BulletTimeBehaviour()
        {
            if (!MIRIZOCheatEngine.InfiniteEnergy)
            {
                if (currentReplayData.IsSlowTimeButtonDown())
                {
                    if (!previousReplayData.IsSlowTimeButtonDown())
                    {
                        //If this is the state that the player was just changed to in their last frame:
                        Energy -= BULLET_TIME_INITIATION_COST / Game1.PlayerCount;
                    }
                }
            }

            MIRIZOTimeEngine.SlowTime();

            // With camera push enabled, the entry sound plays whenever the camera's push percent
            // is at most 1; otherwise it plays whenever global time speed is at least 1.
            if (MIRIZOSaveGameEngine.CurrentData.CameraPushEnabled)
            {
                if (Game1.Camera.PushPercent <= 1)
                {
                    playSound_enterBulletTime();
                }
            }
            else
            {
                if (MIRIZOTimeEngine.TimeSpeed >= 1)
                {
                    playSound_enterBulletTime();
                }
            }
        }

        protected void SwitchWeapon_Previous()
        {
            this.WeaponEngine.SwitchWeapon_Previous();
        }
        protected void SwitchWeapon_Next()
        {
            this.WeaponEngine.SwitchWeapon_Next();
        }

        #endregion

        #region Animation Stuff

        /// <summary>
        /// Sprite-sheet column (X) and row (Y) indices for head, body and feet. Draw multiplies
        /// them by 44 to cut 44 × 44 cells, with body and feet rows offset by 132 pixels.
        /// </summary>
        protected int headFrameX = 0;
        protected int bodyFrameX = 0;
        protected int bodyFrameY = 0;
        protected int feetFrameX = 0;
        protected int feetFrameY = 0;

        protected SpriteEffects spriteEffectsBody;
        protected SpriteEffects spriteEffectsArms;

        /// <summary>
        /// Wind cycle: windFrameY steps through 0, 1 and 2, one step every 41 ms, and supplies the
        /// head row in windy levels.
        /// </summary>
        private float windAnimTimer;
        private int windFrameY;

        /// <summary>
        /// Milliseconds of yelling left. Yell sets it, updateAnimations counts it down, and
        /// IsYelling clears it in the cases where the yell is not drawn.
        /// </summary>
        private float yellTimer;

        /// <summary>
        /// Recomputed at the end of each updateAnimations from getHeadOffset and added to the top
        /// hitbox center when the head is drawn.
        /// </summary>
        protected Vector2 headOffset = Vector2.Zero;
        protected Color playerColour = Color.White;

        /// <summary>
        /// Head row: 0 when a head column above 7 is in use; the wind row in windy levels; rows 1
        /// and 2 on the first two frames of each half of the run cycle (body frames 0, 1 and 4, 5),
        /// which bobs the head; otherwise 0.
        /// </summary>
        protected int headFrameY
        {
            get
            {
                if (headFrameX > 7)
                {
                    return 0;
                }

                if (GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel.IsWindyEnvironment)
                {
                    return windFrameY;
                }

                if (OnGround)//If walking/running/idle
                {
                    if (PlayerState == Bleed_II.PlayerState.ForcedRun || Math.Abs(this.CurrentReplayData.GetThumbstickVector_Left().X) > 0.5f)//If walking/running:
                    {
                        if (bodyFrameX == 0)//Initial step
                        {
                            return 1;
                        }
                        else if (bodyFrameX == 1)//Straightens up
                        {
                            return 2;
                        }
                        else if (bodyFrameX == 4)//Initial step
                        {
                            return 1;
                        }
                        else if (bodyFrameX == 5)//Straightens up
                        {
                            return 2;
                        }
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Reading this has a side effect: during a blast dodge, or with a head column above 7, it
        /// clears the yell timer, so the yell does not resume afterwards. Draw reads it once per
        /// frame to decide on the yell overlay.
        /// </summary>
        protected bool IsYelling
        {
            get
            {
                if ((DodgeEngine.InDodge && DodgeEngine.CurrentDodge is Dodge_Blast))
                {
                    yellTimer = 0;
                    return false;
                }

                if (headFrameX > 7)
                {
                    yellTimer = 0;
                    return false;
                }

                if (yellTimer > 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Duration in milliseconds, 90 by default; a new call restarts the timer rather than
        /// adding to it.
        /// </summary>
        protected void Yell(int yellDuration = 90)
        {
            yellTimer = yellDuration;
        }

        #region Rotations

        /// <summary>
        /// Unit "up" for the body: straight up during a blast dodge, perpendicular to the dodge
        /// vector during other dodges, and otherwise up tilted 16° toward the direction of travel
        /// when horizontal speed is above 8.
        /// </summary>
        public Vector2 PlayerDirection_Up
        {
            get
            {
                if (this.DodgeEngine.InDodge)
                {
                    if (this.DodgeEngine.CurrentDodge is Dodge_Blast)
                    {
                        return new Vector2(0, -1);
                    }

                    Vector2 dodgeVector = this.DodgeEngine.DodgeVector;
                    // Rotating leftward vectors by +90° and rightward ones by -90° picks the
                    // perpendicular with negative Y: (-1, 0) becomes (0, -1), and (1, 0) also
                    // becomes (0, -1).
                    if (dodgeVector.X < 0)
                    {
                        return MIRIZOUtility.SafeNormalize(Vector2.Transform(this.DodgeEngine.DodgeVector, Matrix.CreateRotationZ(MathHelper.ToRadians(90f))));
                    }
                    else
                    {
                        return MIRIZOUtility.SafeNormalize(Vector2.Transform(this.DodgeEngine.DodgeVector, Matrix.CreateRotationZ(MathHelper.ToRadians(-90f))));
                    }
                }
                else
                {
                    // The 16° lean turns (0, -1) into about (0.28, -0.96) when moving right faster
                    // than 8.
                    if (Velocity.X > 8)
                    {
                        return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(RUNNING_DEGREE_ANGLE)));
                    }
                    else if (Velocity.X < -8)
                    {
                        // Running left in ForcedRun on the ground gives no lean; the leftward lean
                        // needs either another state or being airborne.
                        if ((PlayerState != Bleed_II.PlayerState.ForcedRun) || (!OnGround))
                        {
                            return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-RUNNING_DEGREE_ANGLE)));
                        }
                    }

                    return new Vector2(0, -1);
                }
            }
        }
        /// <summary>
        /// Unit forward: up during a blast dodge, opposite the dodge vector during a kick, along
        /// the dodge vector during other dodges, and otherwise ±X by facing.
        /// </summary>
        public Vector2 PlayerDirection_Forward
        {
            get
            {
                if (this.DodgeEngine.InDodge)
                {
                    if (this.DodgeEngine.CurrentDodge is Dodge_Blast)
                    {
                        return new Vector2(0, -1);
                    }

                    if (this.DodgeEngine.CurrentDodge is Dodge_Kick)
                    {
                        return -MIRIZOUtility.SafeNormalize(this.DodgeEngine.DodgeVector);
                    }

                    return MIRIZOUtility.SafeNormalize(this.DodgeEngine.DodgeVector);
                }
                else
                {
                    if (this.facingRight)
                    {
                        return new Vector2(1, 0);
                    }
                    else
                    {
                        return new Vector2(-1, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Body rotation in radians from Vector2ToRadians: zero during the blast dodge, the dodge
        /// vector's angle during other dodges, and otherwise the angle of PlayerDirection_Up, so
        /// running produces the lean.
        /// </summary>
        protected float rotationBody
        {
            get
            {
                if (this.DodgeEngine.InDodge)
                {
                    if (this.DodgeEngine.CurrentDodge is Dodge_Blast)
                    {
                        return 0;
                    }

                    return MIRIZOUtility.Vector2ToRadians(this.DodgeEngine.DodgeVector);
                }

                return MIRIZOUtility.Vector2ToRadians(PlayerDirection_Up);
            }
        }
        /// <summary>
        /// The feet turn fully with the body during a dodge but only half as much otherwise, so a
        /// running lean is reduced at the feet.
        /// </summary>
        protected float rotationFeet
        {
            get
            {
                if (this.DodgeEngine.InDodge)
                {
                    return rotationBody;
                }
                else
                {
                    return rotationBody * 0.5f;
                }
            }
        }
        /// <summary>
        /// The head stays upright except during dodges, when it follows the up vector.
        /// </summary>
        protected float rotationHead
        {
            get
            {
                if (this.DodgeEngine.InDodge)
                {
                    return MIRIZOUtility.Vector2ToRadians(PlayerDirection_Up);
                }

                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Pixel offset of the head from the top hitbox. In dodges other than the blast it starts 8
        /// px behind the forward direction with a lift that depends on the dodge, then is rotated
        /// by the forward angle. On the ground the lift follows the run or idle body frame; in the
        /// air it is a fixed 8 px. HITBOX_OFFSET_DISSONANCE is subtracted in every case except the
        /// blast dodge.
        /// </summary>
        private Vector2 getHeadOffset
        {
            get
            {
                Vector2 offSet = new Vector2(0, 0);

                if (this.DodgeEngine.InDodge)
                {
                    if (this.DodgeEngine.CurrentDodge is Dodge_Blast)
                    {
                        offSet.Y = -1 * 16;
                    }
                    else
                    {
                        offSet.Y = 0;

                        if (PlayerDirection_Forward.X >= 0)
                        {
                            offSet.X = -8;
                        }
                        else
                        {
                            offSet.X = 8;
                        }

                        if (this.DodgeEngine.CurrentDodge is Dodge_Classic)
                        {
                            offSet.Y = -8;
                        }

                        if (this.DodgeEngine.CurrentDodge is Dodge_Kick)
                        {
                            offSet.Y = -4;
                        }

                        offSet.Y -= HitboxEngine.HITBOX_OFFSET_DISSONANCE;

                        offSet = Vector2.Transform(offSet, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(PlayerDirection_Forward)));
                    }
                }
                else if (OnGround)
                {
                    // Running head bob: frames 2 and 6 lift least (4 px), frames 1 and 5 lift 8
                    // px, and frames 0, 3, 4 and 7 lift most (16 px).
                    if (PlayerState == Bleed_II.PlayerState.ForcedRun || Math.Abs(this.CurrentReplayData.GetThumbstickVector_Left().X) > 0.5f)
                    {
                        switch (bodyFrameX)
                        {
                            case 0:
                                offSet.Y = -1 * 16;
                                break;
                            case 1:
                                offSet.Y = -1 * 8;
                                break;
                            case 2:
                                offSet.Y = -1 * 4;
                                break;
                            case 3:
                                offSet.Y = -1 * 16;
                                break;
                            case 4:
                                offSet.Y = -1 * 16;
                                break;
                            case 5:
                                offSet.Y = -1 * 8;
                                break;
                            case 6:
                                offSet.Y = -1 * 4;
                                break;
                            case 7:
                                offSet.Y = -1 * 16;
                                break;
                        }
                    }
                    else
                    {
                        // With the weapon out, the idle head holds at 12 px. Otherwise it follows
                        // idle frames 0 to 5, or holds at 8 px when idleHeadBob is off.
                        if (WeaponEngine.WeaponOutTimer != 0)
                        {
                            offSet.Y = -1 * 12;
                        }
                        else
                        {
                            switch (bodyFrameX)
                            {
                                case 0:
                                    offSet.Y = -1 * 8;
                                    break;
                                case 1:
                                    offSet.Y = -1 * 12;
                                    break;
                                case 2:
                                    offSet.Y = -1 * 12;
                                    break;
                                case 3:
                                    offSet.Y = -1 * 12;
                                    break;
                                case 4:
                                    offSet.Y = -1 * 8;
                                    break;
                                case 5:
                                    offSet.Y = -1 * 4;
                                    break;
                            }

                            if (!idleHeadBob)
                            {
                                offSet.Y = -1 * 8;
                            }
                        }
                    }

                    offSet.Y -= HitboxEngine.HITBOX_OFFSET_DISSONANCE;
                }
                else
                {
                    offSet.Y = -1 * 8;

                    offSet.Y -= HitboxEngine.HITBOX_OFFSET_DISSONANCE;
                }

                return offSet;
            }
        }

        /// <summary>
        /// Anchors on the middle hitbox center when one exists, else on Center. From there it goes
        /// 14 px along the rotated body up, 32 px during dodges, and 32 px the opposite way for the
        /// kick.
        /// </summary>
        public Vector2 NeckPos
        {
            get
            {
                Vector2 localCenter = Center;

                if (HitboxEngine != null)
                {
                    if (HitboxEngine.HitboxM != null)
                    {
                        localCenter = HitboxEngine.HitboxM.Center;
                    }
                }

                if (this.DodgeEngine.InDodge)
                {
                    Vector2 neckPos = localCenter + Vector2.Transform(new Vector2(0, -1 * 32), Matrix.CreateRotationZ(rotationBody));

                    if (this.DodgeEngine.CurrentDodge is Dodge_Kick)
                    {
                        neckPos = localCenter + Vector2.Transform(new Vector2(0, 1 * 32), Matrix.CreateRotationZ(rotationBody));
                    }

                    return neckPos;
                }
                else
                {
                    return localCenter + Vector2.Transform(new Vector2(0, -1 * 14), Matrix.CreateRotationZ(rotationBody));
                }
            }
        }
        /// <summary>
        /// 14 px left of the neck; during dodges the offset is rotated by the up vector's angle, so
        /// the shoulders lie across the rotated body.
        /// </summary>
        private Vector2 shoulderPosL
        {
            get
            {
                if (this.DodgeEngine.InDodge)
                {
                    return NeckPos + Vector2.Transform(new Vector2(-1 * SHOULDER_WIDTH, 0), Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(PlayerDirection_Up)));
                }
                else
                {
                    return NeckPos + new Vector2(-1 * SHOULDER_WIDTH, 0);
                }
            }
        }
        private Vector2 shoulderPosR
        {
            get
            {
                if (this.DodgeEngine.InDodge)
                {
                    return NeckPos + Vector2.Transform(new Vector2(1 * SHOULDER_WIDTH, 0), Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(PlayerDirection_Up)));
                }
                else
                {
                    return NeckPos + new Vector2(1 * SHOULDER_WIDTH, 0);
                }
            }
        }
        /// <summary>
        /// Picks the shoulder the front arm hangs from, with the aim dot deciding the side.
        /// ShoulderPosBack picks the opposite shoulder in every case and applies the same frame
        /// correction.
        /// </summary>
        public Vector2 ShoulderPosFront
        {
            get
            {
                Vector2 shoulderPos = Vector2.Zero;

                if (this.DodgeEngine.InDodge)
                {
                    if (PlayerDirection_Forward.X > 0)
                    {
                        if (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) < 0)
                        {
                            shoulderPos = shoulderPosR;
                        }
                        else
                        {
                            shoulderPos = shoulderPosL;
                        }
                    }
                    else
                    {
                        if (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0)
                        {
                            shoulderPos = shoulderPosR;
                        }
                        else
                        {
                            shoulderPos = shoulderPosL;
                        }
                    }
                }
                else
                {
                    // Outside dodges this comes down to the left shoulder when the shot points
                    // right (positive X) and the right shoulder otherwise, a straight vertical
                    // shot included.
                    if ((facingRight && (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0)) || (!facingRight && (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) < 0)))
                    {
                        shoulderPos = shoulderPosL;
                    }
                    else
                    {
                        shoulderPos = shoulderPosR;
                    }
                }

                // Body row 3 is the weapon-out row. This table lifts the shoulder 8 px on frames
                // 0, 3, 4 and 7 and lowers it 4 px on frames 2 and 6.
                if (bodyFrameY == 3)//If we're jumping and missing some frames in our spritesheet:
                {
                    switch (bodyFrameX)
                    {
                        case 0:
                            shoulderPos.Y -= 8;
                            break;
                        case 1:
                            shoulderPos.Y += 0;
                            break;
                        case 2:
                            // Subtracting -4 moves the shoulder 4 px down the screen.
                            shoulderPos.Y -= -4;
                            break;
                        case 3:
                            shoulderPos.Y -= 8;
                            break;
                        case 4:
                            shoulderPos.Y -= 8;
                            break;
                        case 5:
                            shoulderPos.Y += 0;
                            break;
                        case 6:
                            shoulderPos.Y -= -4;
                            break;
                        case 7:
                            shoulderPos.Y -= 8;
                            break;
                    }
                }

                return shoulderPos;
            }
        }

        /// <summary>
        /// The same selection as ShoulderPosFront with left and right swapped, so the two arms
        /// never share a shoulder.
        /// </summary>
        public Vector2 ShoulderPosBack
        {
            get
            {
                Vector2 shoulderPos = Vector2.Zero;

                if (this.DodgeEngine.InDodge)
                {
                    if (PlayerDirection_Forward.X > 0)
                    {
                        if (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) < 0)
                        {
                            shoulderPos = shoulderPosL;
                        }
                        else
                        {
                            shoulderPos = shoulderPosR;
                        }
                    }
                    else
                    {
                        if (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0)
                        {
                            shoulderPos = shoulderPosL;
                        }
                        else
                        {
                            shoulderPos = shoulderPosR;
                        }
                    }
                }
                else
                {
                    if ((facingRight && (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0)) || (!facingRight && (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) < 0)))
                    {
                        shoulderPos = shoulderPosR;
                    }
                    else
                    {
                        shoulderPos = shoulderPosL;
                    }
                }

                if (bodyFrameY == 3)//If we're jumping and missing some frames in our spritesheet:
                {
                    switch (bodyFrameX)
                    {
                        case 0:
                            shoulderPos.Y -= 8;
                            break;
                        case 1:
                            shoulderPos.Y += 0;
                            break;
                        case 2:
                            shoulderPos.Y -= -4;
                            break;
                        case 3:
                            shoulderPos.Y -= 8;
                            break;
                        case 4:
                            shoulderPos.Y -= 8;
                            break;
                        case 5:
                            shoulderPos.Y += 0;
                            break;
                        case 6:
                            shoulderPos.Y -= -4;
                            break;
                        case 7:
                            shoulderPos.Y -= 8;
                            break;
                    }
                }

                return shoulderPos;
            }
        }

        /// <summary>
        /// The weapon's muzzle offset is mirrored in X when aiming left, rotated by the shot angle
        /// and added to the front shoulder; an offset of (40, -4) aimed left becomes (-40, -4)
        /// before rotation.
        /// </summary>
        public Vector2 MuzzlePosition_FrontHand
        {
            get
            {
                Vector2 muzzlePos = weaponEngine.CurrentWeapon.MuzzlePosition;

                if (weaponEngine.ShotDirection.X < 0)
                {
                    muzzlePos.X *= -1;
                }

                muzzlePos = Vector2.Transform(muzzlePos, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(weaponEngine.ShotDirection)));

                muzzlePos += ShoulderPosFront;

                return muzzlePos;
            }
        }

        /// <summary>
        /// Same steps as the front-hand muzzle, anchored on the back shoulder instead.
        /// </summary>
        public Vector2 MuzzlePosition_BackHand
        {
            get
            {
                Vector2 muzzlePos = weaponEngine.CurrentWeapon.MuzzlePosition;

                if (weaponEngine.ShotDirection.X < 0)
                {
                    muzzlePos.X *= -1;
                }

                muzzlePos = Vector2.Transform(muzzlePos, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(weaponEngine.ShotDirection)));

                muzzlePos += ShoulderPosBack;

                return muzzlePos;
            }
        }

        /// <summary>
        /// Moves the feet sprite down by the hitbox dissonance, the same amount the head offset
        /// takes off upward.
        /// </summary>
        public Vector2 feetOffset
        {
            get
            {
                return new Vector2(0, this.HitboxEngine.HITBOX_OFFSET_DISSONANCE);
            }
        }

        /// <summary>
        /// Animation rate: 20 frames per second, one frame per 50 ms. It is also the multiplier in
        /// MaxHealth and MaxEnergy, so changing it changes both maximums.
        /// </summary>
        private const int FPS = 20;
        private float animTimerBody = 0;

        /// <summary>
        /// Picks sprite rows and frame ranges from the state (dodge, air, running, idle, weapon
        /// out). It steps the body and feet frames every 50 ms within those ranges, plays
        /// footsteps, then picks the head column from aim or facing and applies the blast, kick and
        /// hurt overrides. TakeDamage also calls it with 1 ms to switch to the hurt pose at once.
        /// </summary>
        private void updateAnimations(float elapsedTimeMilliseconds)
        {
            if (PlayerState == Bleed_II.PlayerState.ForcedRun)
            {
                facingRight = true;
            }

            #region Yelling

            // The countdown is divided by the player's time speed, so at the minimum of 0.475 a 16
            // ms step removes about 33.7 ms.
            if (yellTimer > 0)
            {
                yellTimer -= elapsedTimeMilliseconds / this.GetEntityTimeSpeed();
            }

            #endregion

            // Arms mirror when aiming behind the body: facing right with a negative aim dot, or
            // facing left with a positive one. During dodges the same test uses forward X in place
            // of facing.
            spriteEffectsArms = SpriteEffects.None;

            if (weaponEngine.ShotDirection != Vector2.Zero)
            {
                if (this.DodgeEngine.InDodge)
                {
                    if (PlayerDirection_Forward.X > 0 && Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) < 0)
                    {
                        spriteEffectsArms = SpriteEffects.FlipHorizontally;
                    }
                    else if (PlayerDirection_Forward.X <= 0 && Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0)
                    {
                        spriteEffectsArms = SpriteEffects.FlipHorizontally;
                    }
                }
                else
                {
                    if (facingRight && (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) < 0))
                    {
                        spriteEffectsArms = SpriteEffects.FlipHorizontally;
                    }
                    else if (!facingRight && (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0))
                    {
                        spriteEffectsArms = SpriteEffects.FlipHorizontally;
                    }
                }
            }


            // The up vector is cached here for the head-aim tests later in this method.
            Vector2 currPlayerDirection_Up = PlayerDirection_Up;
            int framesBodyMin = 0;
            int framesBodyMax = 0;

            int framesFeetMin = 0;
            int framesFeetMax = 0;

            // While true, the feet copy the body frame on each step instead of running their own
            // cycle; only the airborne weapon-out case sets it false.
            bool endsOnZero = true;

            if (this.DodgeEngine.InDodge)
            {
                if (this.DodgeEngine.CurrentDodge is Dodge_Kick)
                {
                    bodyFrameY = 1;
                    feetFrameY = 4;

                    if (this.WeaponEngine.WeaponOutTimer != 0)
                    {
                        bodyFrameY = 3;
                    }

                    // Kick dodge: body and feet both cycle frames 11 and 12, and the body is
                    // mirrored when moving left.
                    framesBodyMin = 4 * 2 + 3;
                    framesBodyMax = 4 * 2 + 4;

                    framesFeetMin = 4 * 2 + 3;
                    framesFeetMax = 4 * 2 + 4;

                    this.spriteEffectsBody = SpriteEffects.None;
                    if (this.Velocity.X < 0)
                    {
                        this.spriteEffectsBody = SpriteEffects.FlipHorizontally;
                    }
                }
                else
                {
                    bodyFrameY = 1;
                    feetFrameY = 4;

                    if (this.WeaponEngine.WeaponOutTimer != 0)
                    {
                        bodyFrameY = 3;
                    }

                    // Other dodges hold one fixed frame: 9, or 10 when moving the way the player
                    // faces.
                    framesBodyMin = 4 * 2 + 1;
                    framesBodyMax = 4 * 2 + 1;

                    bodyFrameX = 4 * 2 + 1;

                    framesFeetMin = 4 * 2 + 1;
                    framesFeetMax = 4 * 2 + 1;

                    feetFrameX = 4 * 2 + 1;

                    if ((FacingRight && Velocity.X > 0) || (!FacingRight && Velocity.X < 0))
                    {
                        framesBodyMin = 4 * 2 + 2;
                        framesBodyMax = 4 * 2 + 2;

                        bodyFrameX = 4 * 2 + 2;

                        framesFeetMin = 4 * 2 + 2;
                        framesFeetMax = 4 * 2 + 2;

                        feetFrameX = 4 * 2 + 2;
                    }

                    this.spriteEffectsBody = SpriteEffects.None;
                    if ((FacingRight && Velocity.X > 0) || (!FacingRight && Velocity.X > 0))
                    {
                        this.spriteEffectsBody = SpriteEffects.FlipHorizontally;
                    }
                }
            }
            else if (!OnGround)
            {
                // Airborne single-frame poses chosen by vertical speed, with a ±5 dead band: frame
                // 8 falling, 6 rising, 7 in between.
                bodyFrameY = 1;
                feetFrameY = 4;

                if (Velocity.Y > 5)
                {
                    //Falling
                    bodyFrameX = 8;
                    feetFrameX = 8;

                    framesBodyMin = 8;
                    framesBodyMax = 8;

                    framesFeetMin = 8;
                    framesFeetMax = 8;
                }
                else if (Velocity.Y < -5)
                {
                    //Jumping
                    bodyFrameX = 6;
                    feetFrameX = 6;

                    framesBodyMin = 6;
                    framesBodyMax = 6;

                    framesFeetMin = 6;
                    framesFeetMax = 6;
                }
                else
                {
                    //Neutral in the air
                    bodyFrameX = 7;
                    feetFrameX = 7;

                    framesBodyMin = 7;
                    framesBodyMax = 7;

                    framesFeetMin = 7;
                    framesFeetMax = 7;
                }

                // Airborne with the weapon out, the body switches to row 3, frame 8, while the
                // feet keep the airborne pose; endsOnZero is cleared so the feet stop copying the
                // body.
                if (WeaponEngine.WeaponOutTimer != 0)
                {
                    this.bodyFrameY = 3;
                    bodyFrameX = 8;
                    framesBodyMin = 8;
                    framesBodyMax = 8;
                    endsOnZero = false;
                }
            }
            else//If moving or not moving:
            {
                bodyFrameY = 1;

                // Running uses body row 2 (row 3 with the weapon out) and feet row 5, cycling
                // frames 0 to 7. Coming from the idle feet row, or from a feet frame of 8 or more,
                // restarts the feet at frame 2 with a fresh timer.
                if (PlayerState == Bleed_II.PlayerState.ForcedRun || Math.Abs(this.CurrentReplayData.GetThumbstickVector_Left().X) > 0.5f)
                {
                    this.headFrameX = 4;
                    bodyFrameY = 2;
                    framesBodyMax = 7;

                    if (feetFrameY <= 4 || feetFrameX >= 8)
                    {
                        animTimerBody = 0;
                        feetFrameX = 2;
                    }

                    feetFrameY = 5;

                    framesFeetMax = 7;

                    if (WeaponEngine.WeaponOutTimer != 0)
                    {
                        bodyFrameY += 1;
                    }
                }
                else
                {
                    // Idle with the weapon out holds frame 8 on both parts; idle without it cycles
                    // frames 0 to 5.
                    if (WeaponEngine.WeaponOutTimer != 0)
                    {
                        bodyFrameY = 3;
                        bodyFrameX = 8;
                        framesBodyMin = 8;
                        framesBodyMax = 8;

                        feetFrameY = 5;
                        feetFrameX = 8;

                        framesFeetMin = 8;
                        framesFeetMax = 8;
                    }
                    else
                    {
                        bodyFrameY = 1;

                        framesBodyMin = 0;
                        framesBodyMax = 5;

                        feetFrameY = 4;

                        framesFeetMin = 0;
                        framesFeetMax = 5;
                    }
                }
            }

            // Frames step only after more than 50 ms (1000 / 20) have built up; the timer then
            // restarts at 0 and any leftover time is dropped.
            animTimerBody += elapsedTimeMilliseconds;

            if (animTimerBody > (1000 / FPS))
            {

                if (framesBodyMax > 0)
                {
                    // The body steps one frame and wraps to the range start; for a one-frame range
                    // (min equal to max) it lands back on the same frame.
                    bodyFrameX++;

                    if (bodyFrameX > framesBodyMax)
                    {
                        bodyFrameX = framesBodyMin;
                    }
                }


                // When endsOnZero is true the feet take the body frame even if their own range is
                // empty; the clamp below then pulls them into range.
                if (framesFeetMax > 0 || endsOnZero)
                {
                    if (endsOnZero)
                    {
                        feetFrameX = bodyFrameX;
                    }
                    else
                    {
                        feetFrameX++;

                        if (feetFrameX > framesFeetMax)
                        {
                            feetFrameX = framesFeetMin;
                        }
                    }

                    #region SFX
                    if (!InCutscene)
                    {
                        if (!InTaunt)
                        {
                            // Footsteps play on run-row frames 1 and 5, once per half stride, and
                            // not during cutscenes or taunts.
                            if (this.feetFrameY == 5)
                            {
                                if (this.feetFrameX == 1 || this.feetFrameX == 5)
                                {
                                    PlayEnvironmentalSound_Walk(AudioCenter);
                                }
                            }
                        }
                    }
                    #endregion
                }

                animTimerBody = 0;
            }

            // Clamps frames that a state change left outside the new range: body frame 8 from the
            // air becomes 0 on landing into idle.
            if (bodyFrameX > framesBodyMax || bodyFrameX < framesBodyMin)
            {
                bodyFrameX = framesBodyMin;
            }

            if (feetFrameX > framesFeetMax || feetFrameX < framesFeetMin)
            {
                feetFrameX = framesFeetMin;
            }

            // Dodge branches set their own mirroring above; otherwise the body is mirrored exactly
            // when facing left.
            if (!DodgeEngine.InDodge)
            {
                if (facingRight)
                {
                    spriteEffectsBody = SpriteEffects.None;
                }
                else
                {
                    spriteEffectsBody = SpriteEffects.FlipHorizontally;
                }
            }

            #region Wind Stuff
            // The wind timer runs in every state, so the wind row is already cycling when a windy
            // level is entered.
            windAnimTimer += elapsedTimeMilliseconds;

            if (windAnimTimer >= 41)
            {
                windFrameY++;

                windAnimTimer = 0;
            }

            if (windFrameY > 2 || windFrameY < 0)
            {
                windFrameY = 0;
            }
            #endregion



            // With the weapon out, the head column follows the aim. During dodges the aim's dot
            // with up picks one of five columns, split at ±0.25 and ±0.75, and forward X with the
            // aim dot picks which mirrored column set is used.
            if (weaponEngine.WeaponOutTimer != 0)
            {
                //Right now head and shoulders face the direction of the weapon, not the body. If I ever make backwards weapon swings, well there you go.
                if (this.DodgeEngine.InDodge)
                {
                    //If we're facing to the right:
                    if (PlayerDirection_Forward.X > 0)
                    {
                        if (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0)
                        {
                            if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.75f)
                            {
                                headFrameX = 1;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.25f)
                            {
                                headFrameX = 2;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.25f)
                            {
                                headFrameX = 4;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.75f)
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
                            if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.75f)
                            {
                                headFrameX = 1;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.25f)
                            {
                                headFrameX = 0;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.25f)
                            {
                                headFrameX = 3;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.75f)
                            {
                                headFrameX = 5;
                            }
                            else
                            {
                                headFrameX = 6;
                            }
                        }
                    }
                    //Or if we're facing left:
                    else
                    {
                        if (Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Forward) > 0)
                        {
                            if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.75f)
                            {
                                headFrameX = 1;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.25f)
                            {
                                headFrameX = 0;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.25f)
                            {
                                headFrameX = 3;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.75f)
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
                            if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.75f)
                            {
                                headFrameX = 1;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > 0.25f)
                            {
                                headFrameX = 2;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.25f)
                            {
                                headFrameX = 4;
                            }
                            else if (Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up) > -0.75f)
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
                    currPlayerDirection_Up = PlayerDirection_Up;

                    float shootingDot = Vector2.Dot(weaponEngine.ShotDirection, currPlayerDirection_Up);

                    // Outside dodges, aim within about 26° of straight up or down uses columns 1
                    // and 6. Otherwise aim X picks the left set (3, 0, 5) or the right set (4, 2,
                    // 7) for level, upward and downward aim, with |dot| below 0.35 counting as
                    // level.
                    if (shootingDot >= 0.9f)
                    {
                        headFrameX = 1;
                    }
                    else if (shootingDot <= -0.9f)
                    {
                        headFrameX = 6;
                    }
                    else
                    {
                        if (weaponEngine.ShotDirection.X < 0)
                        {
                            if (Math.Abs(shootingDot) < 0.35f)
                            {
                                headFrameX = 3;
                            }
                            else if (shootingDot > 0)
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
                            if (Math.Abs(shootingDot) < 0.35f)
                            {
                                headFrameX = 4;
                            }
                            else if (shootingDot > 0)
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
            }
            else
            {
                // Without the weapon out, the head uses columns 4 and 3 by facing on the ground.
                // In the air it tilts up (2 or 0) when rising faster than 10 and down (7 or 5)
                // when falling faster than 10.
                if (OnGround)
                {
                    if (facingRight)
                    {
                        headFrameX = 4;
                    }
                    else
                    {
                        headFrameX = 3;
                    }
                }
                else
                {
                    if (facingRight)
                    {
                        if (Velocity.Y < -10)
                        {
                            headFrameX = 2;
                        }
                        else if (Velocity.Y > 10)
                        {
                            headFrameX = 7;
                        }
                        else
                        {
                            headFrameX = 4;
                        }
                    }
                    else
                    {
                        if (Velocity.Y < -10)
                        {
                            headFrameX = 0;
                        }
                        else if (Velocity.Y > 10)
                        {
                            headFrameX = 5;
                        }
                        else
                        {
                            headFrameX = 3;
                        }
                    }
                }
            }

            // The blast dodge overrides rows and columns, using one frame set while DodgeTimer is
            // above half of DodgeTime and the next set after that. The head moves one more column,
            // and the body is unmirrored, unless it is a jumping blast facing right with a dodge X
            // that is not positive.
            if ((DodgeEngine.InDodge && DodgeEngine.CurrentDodge is Dodge_Blast))
            {
                bodyFrameY = 2;
                feetFrameY = 5;

                spriteEffectsBody = SpriteEffects.FlipHorizontally;

                if (this.DodgeEngine.CurrentDodge.DodgeTimer > (this.DodgeEngine.CurrentDodge.DodgeTime / 2))
                {
                    headFrameX = (4 * 2);
                    bodyFrameX = (4 * 2 + 3);
                    feetFrameX = (4 * 2 + 3);
                }
                else
                {
                    headFrameX = (4 * 2 + 2);
                    bodyFrameX = (4 * 2 + 4);
                    feetFrameX = (4 * 2 + 4);
                }

                if (!((Dodge_Blast)DodgeEngine.CurrentDodge).IsJumpingBlast || !FacingRight || DodgeEngine.DodgeVector.X > 0)//Make frowny face when hurting face
                {
                    headFrameX += 1;
                    spriteEffectsBody = SpriteEffects.None;
                }
            }

            // Kick dodge without the weapon out: the head faces along the kick's X velocity.
            if (weaponEngine.WeaponOutTimer == 0)
            {
                if (this.DodgeEngine.InDodge)
                {
                    if (this.DodgeEngine.CurrentDodge is Dodge_Kick)
                    {
                        if (Velocity.X > 0)
                        {
                            headFrameX = 4;
                        }
                        else
                        {
                            headFrameX = 3;
                        }
                    }
                }
            }

            // Being hurt overrides everything: feet frame 9 on row 5, and head column 9 facing
            // right or 8 facing left. Head columns above 7 also force head row 0 and suppress
            // yelling.
            if (IsHurt)
            {
                feetFrameX = 9;
                feetFrameY = 5;
                if (FacingRight)
                {
                    headFrameX = 9;
                }
                else
                {
                    headFrameX = 8;
                }
            }

            // The head offset is computed last, so it sees the final body frame and dodge state
            // chosen above.
            headOffset = getHeadOffset;
        }

        #endregion

        /// <summary>
        /// When false, the idle head holds a fixed 8 px lift instead of bobbing with the body
        /// frames.
        /// </summary>
        protected bool idleHeadBob = true;

        public Vector2 AudioCenter
        {
            get { return this.Center; }
        }

        #region SFX

        /// <summary>
        /// Empty sound hooks for subclasses. The hurt, death, bullet-time entry, taunt, jump, land
        /// and health hooks are called from this class; the others are public.
        /// </summary>
        public virtual void PlaySound_AirDash()
        {
        }
        public virtual void PlaySound_AirDashFinal()
        {
        }
        protected virtual void playSound_hurt()
        {
        }
        protected virtual void playSound_death()
        {
        }
        protected virtual void playSound_enterBulletTime()
        {
        }
        public virtual void PlaySound_ExitBulletTime()
        {
        }
        protected virtual void PlaySound_taunt()
        {
        }
        public virtual void PlaySound_Jump()
        {
        }
        public virtual void PlaySound_Land()
        {
        }
        public virtual void PlaySound_SwordSwing()
        {
        }
        public virtual void PlaySound_SwordReflect()
        {
        }
        public virtual void PlaySound_SwordReflectBig()
        {
        }
        public virtual void PlaySound_BlastCharge()
        {
        }
        public virtual void PlaySound_BlastRelease()
        {
        }
        public virtual void PlaySound_Kick()
        {
        }
        public virtual void PlaySound_Teleport()
        {
        }
        public virtual void PlaySound_IntroStartled()
        {
        }

        public virtual void PlaySound_IntroStand()
        {
        }

        protected virtual void PlaySound_GotHealth()
        {
        }
        #endregion

        #region Environmental SFX

        /// <summary>
        /// Plays a footstep for the current level's surface type at the given position, with a
        /// generic sound for any other type, and does nothing when no level is loaded.
        /// </summary>
        public static void PlayEnvironmentalSound_Walk(Vector2 soundPos)
        {
            if (GameState_Playing.CurrentLevel == null)
            {
                return;
            }

            switch (GameState_Playing.CurrentLevel.SoundType)
            {
                case LevelSoundType.Carpet:
                    MIRIZOAudioEngine.PlaySound("Footstep Carpet", soundPos);
                    break;
                case LevelSoundType.Metal:
                    MIRIZOAudioEngine.PlaySound("Footstep Metal", soundPos);
                    break;
                case LevelSoundType.Vehicles:
                    MIRIZOAudioEngine.PlaySound("Footstep Car", soundPos);
                    break;
                case LevelSoundType.Grating:
                    MIRIZOAudioEngine.PlaySound("Footstep Grating", soundPos);
                    break;
                default:
                    MIRIZOAudioEngine.PlaySound("Footstep Generic Hard", soundPos);
                    break;
            }
        }

        public static void PlayEnvironmentalSound_Jump(Vector2 soundPos)
        {
            if (GameState_Playing.CurrentLevel == null)
            {
                return;
            }

            switch (GameState_Playing.CurrentLevel.SoundType)
            {
                case LevelSoundType.Carpet:
                    MIRIZOAudioEngine.PlaySound("Jump Carpet", soundPos);
                    break;
                case LevelSoundType.Metal:
                    MIRIZOAudioEngine.PlaySound("Jump Metal", soundPos);
                    break;
                case LevelSoundType.Vehicles:
                    MIRIZOAudioEngine.PlaySound("Jump Car", soundPos);
                    break;
                case LevelSoundType.Grating:
                    MIRIZOAudioEngine.PlaySound("Jump Grating", soundPos);
                    break;
                default:
                    MIRIZOAudioEngine.PlaySound("Jump Generic Hard", soundPos);
                    break;
            }
        }

        /// <summary>
        /// Wall jumps have no carpet or grating variant, so those surfaces get the generic jump
        /// sound.
        /// </summary>
        public static void PlayEnvironmentalSound_WallJump(Vector2 soundPos)
        {
            if (GameState_Playing.CurrentLevel == null)
            {
                return;
            }

            switch (GameState_Playing.CurrentLevel.SoundType)
            {
                case LevelSoundType.Metal:
                    MIRIZOAudioEngine.PlaySound("Jump Metal", soundPos);
                    break;
                case LevelSoundType.Vehicles:
                    MIRIZOAudioEngine.PlaySound("Jump Car", soundPos);
                    break;
                default:
                    MIRIZOAudioEngine.PlaySound("Jump Generic Hard", soundPos);
                    break;
            }
        }

        /// <summary>
        /// volumeMod is passed straight through; PlayerUpdate supplies 0.4 to 1 based on fall
        /// speed.
        /// </summary>
        public static void PlayEnvironmentalSound_Land(Vector2 soundPos, float volumeMod = 1f)
        {
            if (GameState_Playing.CurrentLevel == null)
            {
                return;
            }

            switch (GameState_Playing.CurrentLevel.SoundType)
            {
                case LevelSoundType.Carpet:
                    MIRIZOAudioEngine.PlaySound("Land Carpet", soundPos, volumeMod);
                    break;
                case LevelSoundType.Metal:
                    MIRIZOAudioEngine.PlaySound("Land Metal", soundPos, volumeMod);
                    break;
                case LevelSoundType.Vehicles:
                    MIRIZOAudioEngine.PlaySound("Land Car", soundPos, volumeMod);
                    break;
                case LevelSoundType.Grating:
                    MIRIZOAudioEngine.PlaySound("Land Grating", soundPos, volumeMod);
                    break;
                default:
                    MIRIZOAudioEngine.PlaySound("Land Generic Hard", soundPos, volumeMod);
                    break;
            }
        }

        #endregion

        #region Collision

        /// <summary>
        /// Soft co-op separation. If the bounding boxes overlap and the other player is not
        /// dodging, hurt or in a cutscene, this player moves 10% of the horizontal overlap away.
        /// With this MaxX at 110, the other MinX at 100 and this player on the left, the offset is
        /// -10, so center.X moves 1 px left; the other player's own update makes the matching push.
        /// </summary>
        private void checkForPlayerCollisions(Player otherPlayer)
        {
            if (otherPlayer == null || otherPlayer == this || otherPlayer.DodgeEngine.InDodge || otherPlayer.InCutscene || otherPlayer.IsHurt)
            {
                return;
            }

            // The tests are strict, so boxes that only touch at an edge still count as
            // overlapping.
            if ((this.MinX > otherPlayer.MaxX) || (this.MaxX < otherPlayer.MinX) || (this.MinY > otherPlayer.MaxY) || (this.MaxY < otherPlayer.MinY))
            {
                return;
            }

            float horizontalOffset = 0;
            if (this.Center.X < otherPlayer.Center.X)
            {
                horizontalOffset = otherPlayer.MinX - MaxX;
            }
            else
            {
                horizontalOffset = otherPlayer.MaxX - MinX;
            }

            center.X += horizontalOffset * 0.1f;
        }

        /// <summary>
        /// Limits entity collisions to sloped and pass-through floors, blocking volumes, world
        /// entities and health pickups, and still requires the base test to pass.
        /// </summary>
        protected override bool isRelevant(Entity entity)
        {
            return (entity is SlopedFloor || entity is BlockingVolume || entity is WorldEntity || entity is PassThruFloor || entity is HealthPickup) && base.isRelevant(entity);
        }

        /// <summary>
        /// Health pickups are handled before any physical response. Non-blocking world entities,
        /// and pass-through floors reached from the wrong side, are ignored. Contact with a
        /// wall-jumpable entity is recorded, then the base class resolves the push, and riding on
        /// moving platforms is added.
        /// </summary>
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is HealthPickup)
            {
                if (((HealthPickup)other).IsHidden)
                {
                    MIRIZOSteamHelper.SetAchievement_HealthPickup();
                }

                // The heal goes through the clamped Health setter, so it cannot exceed 80. The
                // return stops the pickup from blocking the player physically.
                GameState_Arcade.PlayerUsedHeart = true;
                Health += MIRIZODifficultyEngine.HealthPickupHealAmount;
                ((HealthPickup)other).Alert_WasPickedUp();

                MIRIZOStyleEngine.Alert_PlayerPickedUpHealth();

                PlaySound_GotHealth();

                return;
            }

            #region Organic Regeneration

            if (other is EndlessMode.WE_OrganicRegenBlock)
            {
                //If this entity is falling and hit another entity's BOTTOM:
                if (this.Velocity.Y > 0 && adjVector.Y < 0)
                {
                    //And that entity is also falling...
                    if (other.Velocity.Y < 0)
                    {
                        //Attach to it.
                        this.Move(new Vector2(0, other.Velocity.Y * 1.5f), MIRIZOTimeEngine.TimeSpeed);
                    }
                }
            }

            #endregion

            // Holds the X velocity from before the base collision response; it is restored at the
            // very end, so touching a wall-jumpable entity keeps the horizontal speed that the
            // wall jump later reads for its direction.
            Nullable<float> wallJumpVelX = null;

            if (other is WorldEntity)
            {
                if (!((WorldEntity)other).BlocksPlayer)
                {
                    return;
                }

                if (((WorldEntity)other).WallJumpable)
                {
                    if (adjVector.X != 0)
                    {
                        onWall = true;

                        if (adjVector.X != 0)
                        {
                            wallJumpVelX = this.Velocity.X;
                        }
                    }

                }
            }

            // A pass-through floor blocks only when the push is upward, the player is not rising,
            // and the player's bottom is no more than 48 px below the floor's top. With a floor
            // top at 100, a bottom at 130 lands, while a bottom at 160 passes through.
            if (other is PassThruFloor)
            {
                if ((!(adjVector.Y < 0)) ||
                   (Velocity.Y < 0) ||
                   (MaxY > other.MinY + 48))
                {
                    return;
                }
            }

            base.onCollision(other, adjVector);
            

            #region Correct for velocity while moving platforms

            // Landing on something that moves horizontally: a falling, weighted player pushed up
            // by it is moved by its X velocity, with the global time speed passed to Move.
            if (other.Velocity.X != 0)
            {
                if (this.Velocity.Y > 0)
                {
                    if (adjVector.Y < 0)
                    {
                        if (this.Weight > 0)
                        {
                            this.Move(new Vector2(other.Velocity.X, 0), MIRIZOTimeEngine.TimeSpeed);
                        }
                    }
                }
            }
            #endregion

            //This is as late as possible in order to make 'wall jump' effect
            if (wallJumpVelX.HasValue)
            {
                velocity.X = wallJumpVelX.Value;
            }
        }

        /// <summary>
        /// Runs the floor test on grid row maxI and the ceiling test on row minI across the
        /// player's column range, calling the same handlers a physics step would, and stops early
        /// if a handler leaves the player dead. PlayerUpdate calls it when the box grows back after
        /// a dodge.
        /// </summary>
        private void performVerticalTileCheck()
        {
            Vector2 adjVector = Vector2.Zero;

            //Tile Collision Check
            for (int j = minJ; j <= maxJ; j++)
            {
                // Floor tests cover tile values 1 to 11; ceiling tests cover 1 to 10.
                if (GameState_Playing.CurrentLevel.Grid_Collision[maxI, j] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[maxI, j] <= 11)
                {
                    adjVector = checkTile_Floor(j);

                    if (adjVector != Vector2.Zero)
                    {
                        onTileCollision_Floor(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[maxI, j]);
                    }
                }

                if (!Alive)
                {
                    return;
                }
            }

            for (int j = minJ; j <= maxJ; j++)
            {
                //CEILING COLLISION:
                if (GameState_Playing.CurrentLevel.Grid_Collision[minI, j] >= 1 && GameState_Playing.CurrentLevel.Grid_Collision[minI, j] <= 10)
                {
                    adjVector = checkTile_Ceiling(j);

                    if (adjVector != Vector2.Zero)
                    {
                        onTileCollision_Ceiling(adjVector, GameState_Playing.CurrentLevel.Grid_Collision[minI, j]);
                    }
                }

                if (!Alive)
                {
                    return;
                }

            }
        }
        protected override bool getIntenseTileCheck()
        {
            return true;
        }

        /// <summary>
        /// Tile 6 is ignored by the ceiling, floor and both side handlers, so the player passes
        /// through it from every direction.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                //Ignore!
            }
            else
            {
                base.onTileCollision_Ceiling(adjVector, tileNumber);
            }
        }

        /// <summary>
        /// Moves out of the tile and marks the player grounded. On slopes (2 to 5) a weighted,
        /// falling player gets a downward speed of 24, and a weightless one at least 2 upward; flat
        /// floors give 8 downward when weighted.
        /// </summary>
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                //Ignore!
            }
            else
            {
                this.Move(adjVector);

                onGround = true;

                //If this is a slope tile.
                if (tileNumber >= 2 && tileNumber <= 5)
                {
                    onSlope = true;

                    if ((Velocity.Y > 0) && (this.Weight != 0))
                    {
                        velocity.Y = 24;
                    }
                    else if (this.Weight == 0)
                    {
                        if (Velocity.Y > -2)
                        {
                            velocity.Y = -2;
                        }
                    }
                }
                else
                {
                    if (Weight != 0)
                    {
                        velocity.Y = 8;
                    }
                }
            }
        }

        /// <summary>
        /// Left-side contact: tile 1 marks a wall, slopes 4 and 5 count as ground from this side,
        /// and ledges 9 and 10 force a downward speed of at least 2.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                //Ignore!
            }
            else
            {
                this.Move(adjVector);

                #region Handle Walls and Slopes:

                if (tileNumber == 1)
                {
                    onWall = true;
                }

                if (tileNumber >= 4 && tileNumber <= 5)
                {
                    onGround = true;
                    onSlope = true;

                    if (Velocity.Y > 0 && this.Weight != 0)
                    {
                        velocity.Y = 24;
                    }
                    else if (this.Weight == 0)
                    {
                        if (Velocity.Y > -2)
                        {
                            velocity.Y = -2;
                        }
                    }
                }

                #endregion

                #region Handle Ledges:

                if (tileNumber >= 9 && tileNumber <= 10)
                {
                    if (Velocity.Y <= 2)
                    {
                        velocity.Y = 2;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Right-side contact mirrors the left: tile 1 is a wall, slopes 2 and 3 count as ground,
        /// and ledges 7 and 8 force a downward speed of at least 2.
        /// </summary>
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                //Ignore!
            }
            else
            {
                this.Move(adjVector);

                #region Handle Walls and Slopes:

                if (tileNumber == 1)
                {
                    onWall = true;
                }

                if (tileNumber >= 2 && tileNumber <= 3)
                {
                    onGround = true;
                    onSlope = true;

                    if (Velocity.Y > 0 && this.Weight != 0)
                    {
                        velocity.Y = 24;
                    }
                    else if (this.Weight == 0)
                    {
                        if (Velocity.Y > -2)
                        {
                            velocity.Y = -2;
                        }
                    }
                }

                #endregion

                #region Handle Ledges:

                if (tileNumber >= 7 && tileNumber <= 8)
                {
                    if (Velocity.Y <= 2)
                    {
                        velocity.Y = 2;
                    }
                }

                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Drawn only in manual-fire mode outside replays. It reads the live right stick with a
        /// circular dead zone, ignores deflections under 0.5, and places the crosshair 320 px
        /// beyond the muzzle point that aim would give, using the same mirror, rotate and add steps
        /// as MuzzlePosition_FrontHand.
        /// </summary>
        public void DrawCrosshair(SpriteBatch spriteBatch)
        {
            if (MIRIZOReplayEngine.IsWatchingReplay || !MIRIZOSaveGameEngine.CurrentData.ManualFire)
            {
                return;
            }

            if (GamePad.GetState(GetControllerIndex(), GamePadDeadZone.Circular).ThumbSticks.Right.Length() < 0.5f)
            {
                return;
            }

            // Stick Y is positive upward while screen Y grows downward, so multiplying by (1, -1)
            // turns the stick into a screen direction.
            Vector2 shotDir = MIRIZOUtility.SafeNormalize(GamePad.GetState(GetControllerIndex(), GamePadDeadZone.Circular).ThumbSticks.Right * new Vector2(1, -1));
            Vector2 offset = weaponEngine.CurrentWeapon.MuzzlePosition;

            if (shotDir.X < 0)
            {
                offset.X *= -1;
            }

            offset = Vector2.Transform(offset, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(shotDir)));

            offset += ShoulderPosFront;

            int crosshairOffset = 0;

            if (Game1.IsCoop && this == Game1.PlayerTwo)
            {
                crosshairOffset = 32;
            }

            spriteBatch.Draw(MIRIZOResource.TextureCrosshairs, offset + shotDir * 320f, new Rectangle(224, crosshairOffset, 32, 32), Color.White, MIRIZOUtility.Vector2ToRadians(shotDir), new Vector2(16, 16), 4f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Skipped entirely during cutscenes. A teleport dodge draws only the base entity and
        /// hitboxes. Otherwise it draws either the taunt sprite or the layered body, head, yell
        /// overlay and feet, with the arms around them at 4× scale, followed in both cases by the
        /// base and hitbox drawing.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (InCutscene)
            {
                return;
            }

            bool armsInFront = true;

            if (this.DodgeEngine.InDodge)
            {
                if (this.dodgeEngine.CurrentDodge is Dodge_Teleport)
                {
                    base.Draw(spriteBatch);
                    hitboxEngine.Draw(spriteBatch);

                    return;
                }

                if ((dodgeEngine.CurrentDodge is Dodge_Blast))
                {
                    armsInFront = false;
                }
            }

            const float DRAW_SCALE = 4f;

            if (InTaunt)
            {
                if (facingRight)
                {
                    // The taunt uses one row per facing direction; tauntFrameX, which subclasses
                    // advance, selects the 50-pixel column.
                    spriteBatch.Draw(spriteSheet, Center, new Rectangle(264 + tauntFrameX * 50, 456, 50, 60), Color.White, 0, new Vector2(25, 38), DRAW_SCALE, SpriteEffects.None, 0f);
                }
                else
                {
                    spriteBatch.Draw(spriteSheet, Center, new Rectangle(264 + tauntFrameX * 50, 396, 50, 60), Color.White, 0, new Vector2(25, 38), DRAW_SCALE, SpriteEffects.None, 0f);
                }
            }
            else
            {
                // All parts use layer depth 0, so call order sets the stacking; the back arm goes
                // first so the body covers it.
                if (weaponEngine.WeaponOutTimer != 0)
                {
                    if (armsInFront)
                    {
                        weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, spriteEffectsArms);
                    }
                }

                // Body on the middle hitbox, head on the top hitbox plus headOffset, feet on the
                // bottom hitbox plus feetOffset; each 44-pixel cell rotates about its own center.
                spriteBatch.Draw(spriteSheet, hitboxEngine.HitboxM.Center, new Rectangle(bodyFrameX * 44, 132 + (bodyFrameY * 44), 44, 44), this.playerColour, rotationBody, new Vector2(22, 22), DRAW_SCALE, spriteEffectsBody, 0f);

                spriteBatch.Draw(spriteSheet, hitboxEngine.HitboxT.Center + headOffset, new Rectangle(headFrameX * 44, headFrameY * 44, 44, 44), this.playerColour, rotationHead, new Vector2(22, 22), DRAW_SCALE, SpriteEffects.None, 0f);

                if (IsYelling)
                {
                    // The yell overlay reuses the current head column from the strip at y 132 and
                    // is drawn over the normal head.
                    spriteBatch.Draw(spriteSheet, hitboxEngine.HitboxT.Center + headOffset, new Rectangle(headFrameX * 44, 132, 44, 44), this.playerColour, rotationHead, new Vector2(22, 22), DRAW_SCALE, SpriteEffects.None, 0f);
                }

                spriteBatch.Draw(spriteSheet, hitboxEngine.HitboxB.Center + feetOffset, new Rectangle(feetFrameX * 44, 132 + (feetFrameY * 44), 44, 44), this.playerColour, rotationFeet, new Vector2(22, 22), DRAW_SCALE, spriteEffectsBody, 0f);

                if (weaponEngine.WeaponOutTimer != 0)
                {
                    // When aiming within about 26° of straight up or down, the back arm is drawn a
                    // second time over the body.
                    if (armsInFront && Math.Abs(Vector2.Dot(weaponEngine.ShotDirection, PlayerDirection_Up)) > 0.9f)
                    {
                        weaponEngine.CurrentWeapon.DrawBackArm(spriteBatch, ShoulderPosBack, spriteEffectsArms);
                    }
                }

                if (weaponEngine.WeaponOutTimer != 0)
                {
                    if (armsInFront)
                    {
                        // The front arm is drawn last, so it sits over everything else.
                        weaponEngine.CurrentWeapon.DrawFrontArm(spriteBatch, ShoulderPosFront, spriteEffectsArms);
                    }
                }
            }

            base.Draw(spriteBatch);
            hitboxEngine.Draw(spriteBatch);
        }
    }
}
