/*
 * Base for the invader soldier enemies. It holds four-entry tuning tables read through
 * MIRIZODifficultyEngine.GetValue, a per-frame behaviour machine, the placement of each sprite
 * part and the drawing code. Initialize builds three hitboxes and resets state. Each Update runs
 * base physics, then moves the hitboxes onto the current pose. A derived type calls
 * standardBehaviour every frame: while unaware it idles, patrols and taunts, and after Activate it
 * patrols toward, looks at and shoots its PlayerTarget. Every state shares attackTimer and
 * attackPhase, which the EnemyState setter zeroes on each real state change, so phase 0 of a state
 * always runs its setup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public abstract class E_InvaderBase : Enemy
    {
        /// <summary>
        /// Rifle bullet speed range. fireWeapon picks one entry from this table and one from
        /// _rifleShotSpeedMax and draws a random speed between them, for example between 11 and 13
        /// when the first entries are chosen.
        /// </summary>
        public static int[] _rifleShotSpeedMin = new int[]
	{
		11,
		12,
		13,
		15
	};

        public static int[] _rifleShotSpeedMax = new int[]
	{
		13,
		14,
		16,
		19
	};

        /// <summary>
        /// Rocket bullet speed range. It is paired with _rocketShotSpeedMax in the same way as the
        /// rifle tables, so the rocket moves faster than a rifle shot for matching entries.
        /// </summary>
        public static int[] _rocketShotSpeedMin = new int[]
	{
		14,
		16,
		18,
		20
	};

        public static int[] _rocketShotSpeedMax = new int[]
	{
		18,
		20,
		22,
		25
	};

        public static int[] _grenadeBulletCount = new int[4];

        public static int[] _grenadeBulletSpeed = new int[]
	{
		9,
		10,
		11,
		14
	};

        public static bool[] _grenadesExplodeInTheAir = new bool[4];

        /// <summary>
        /// Health used by RefreshHealth. It replaces the 2000 set in the constructor, so an invader
        /// only has this small health after RefreshHealth is called.
        /// </summary>
        private int[] _healthGrunt = new int[]
	{
		12,
		12,
		12,
		12
	};

        /// <summary>
        /// Passed to MIRIZOUtility.GetRandomBool in Activate to decide between attacking at once
        /// and patrolling first. Every entry is 100.
        /// </summary>
        private int[] _chanceOfImmediateAttack = new int[]
	{
		100,
		100,
		100,
		100
	};

        /// <summary>
        /// Bounds of the reaction delay. Activate stores the delay as a negative attackTimer, and
        /// Attack phase 0 counts it back up, so a larger value means a slower first shot.
        /// </summary>
        private int[] _reactionTimeMin = new int[]
	{
		500,
		350,
		250,
		200
	};

        private int[] _reactionTimeMax = new int[]
	{
		900,
		700,
		500,
		350
	};

        /// <summary>
        /// Sight range in hundredths. Initialize multiplies it by .01, so 100 gives a SightRange of
        /// 1 and SIGHT_RADIUS of exactly half the view width.
        /// </summary>
        private int[] _defaultSightRange = new int[]
	{
		100,
		100,
		100,
		100
	};

        /// <summary>
        /// Bounds of the random pause in the active Idle state before it moves on to Patrol.
        /// </summary>
        private int[] _activeIdleTimeMin = new int[]
	{
		750,
		650,
		550,
		350
	};

        private int[] _activeIdleTimeMax = new int[]
	{
		1250,
		1100,
		900,
		700
	};

        /// <summary>
        /// Bounds of the random walking time in the active Patrol state before the invader stops
        /// and decides whether to attack.
        /// </summary>
        private int[] _activePatrolTimeMin = new int[]
	{
		800,
		800,
		750,
		600
	};

        private int[] _activePatrolTimeMax = new int[]
	{
		1250,
		1200,
		1100,
		900
	};

        /// <summary>
        /// Walk speed while active. Entry 0 is also read directly as the baseline for walk
        /// animation speed: a speed of 6 gives 6 / 5 * 13 = 15.6 frames per second instead of 13.
        /// </summary>
        private int[] _activeWalkSpeed = new int[]
	{
		5,
		5,
		6,
		6
	};

        /// <summary>
        /// Rifle aiming time in milliseconds, from the warning sound to the first shot, returned by
        /// getWeaponWarmup.
        /// </summary>
        private int[] _rifleWarmUp = new int[]
	{
		750,
		650,
		500,
		350
	};

        /// <summary>
        /// Number of rifle shots in one attack. It seeds shotCounter, and one is subtracted for
        /// each shot fired.
        /// </summary>
        private int[] _rifleShotCount = new int[]
	{
		1,
		1,
		1,
		1
	};

        /// <summary>
        /// Milliseconds between rifle shots within one attack. It only matters when the shot count
        /// is above 1.
        /// </summary>
        private int[] _rifleShotCooldown = new int[]
	{
		125,
		110,
		100,
		90
	};

        /// <summary>
        /// Aiming time for the rocket launcher and, below, for the grenade, both read by
        /// getWeaponWarmup.
        /// </summary>
        private int[] _rocketWarmUp = new int[]
	{
		900,
		750,
		600,
		450
	};

        private int[] _grenadeWarmUp = new int[]
	{
		900,
		600,
		500,
		350
	};

        protected int[] _officerChanceOfOppositeDodge = new int[]
	{
		40,
		40,
		40,
		40
	};

        protected int[] _officerUnfurlDelay = new int[]
	{
		250,
		250,
		250,
		250
	};

        protected int[] _officerDodgeCooldown = new int[]
	{
		1000,
		1000,
		600,
		1000
	};

        protected int[] _officerPostDodgeJumpPowerMin = new int[]
	{
		24,
		24,
		20,
		24
	};

        protected int[] _officerPostDodgeJumpPowerMax = new int[]
	{
		28,
		28,
		24,
		28
	};

        protected int[] _officerChanceOfSmallJump = new int[]
	{
		50,
		50,
		30,
		50
	};

        protected int[] _blackOpsDodgeSpeedX = new int[]
	{
		12,
		12,
		12,
		12
	};

        protected int[] _blackOpsDodgeSpeedY = new int[]
	{
		24,
		24,
		18,
		24
	};

        protected int[] _blackOpsChanceOfRushAttack = new int[]
	{
		30,
		30,
		30,
		30
	};

        protected int[] _blackOpsRushAttackWarning = new int[]
	{
		800,
		800,
		800,
		800
	};

        protected int[] _blackOpsRushAttackHalfSpeed = new int[]
	{
		16,
		16,
		16,
		16
	};

        protected int[] _blackOpsRushAttackDuration = new int[]
	{
		600,
		600,
		600,
		600
	};

        /// <summary>
        /// Weight applied in the constructor and again in Initialize, so a reused invader gets it
        /// back even if something changed weight.
        /// </summary>
        protected const float WEIGHT = 2f;

        protected const int IDLE_WALK_SPEED = 5;

        protected Texture2D spriteSheet = null;

        public ReflectType InvaderColour;

        protected InvaderHeadType headType;

        protected InvaderWeaponType weaponType;

        protected InvaderBackpackType backpackType;

        /// <summary>
        /// shotCounter counts down the shots still to fire in Attack phase 2, and shotTimer counts
        /// down the time to the next shot. Attack phase 0 resets both.
        /// </summary>
        protected int shotCounter = 0;

        protected float shotTimer = 0;

        /// <summary>
        /// Backing field for EnemyState. Write through the property so that attackTimer and
        /// attackPhase are reset when the state changes.
        /// </summary>
        protected InvaderState enemyState;

        /// <summary>
        /// Timer shared by all states. Depending on the phase it counts down from a random duration
        /// or up from zero or from a negative reaction delay.
        /// </summary>
        protected float attackTimer = 0f;

        /// <summary>
        /// Step within the current state. Several states jump it to 99 to land in their final else
        /// branch at once.
        /// </summary>
        protected int attackPhase = 0;

        /// <summary>
        /// Splits standardBehaviour into its unaware branch and its active branch. Only Activate
        /// sets it to true, and Initialize clears it.
        /// </summary>
        protected bool isActive = false;

        /// <summary>
        /// Three hitboxes made in Initialize, covering the head, body and lower body. They are
        /// parked at -9999 whenever the pose should not be hit.
        /// </summary>
        protected EnemyHitbox hb_T = null;

        protected EnemyHitbox hb_M = null;

        protected EnemyHitbox hb_B = null;

        protected bool isFacingRight = false;

        //animation stuff
        protected int animFrameBodyX = 6;

        /// <summary>
        /// animFrameBodyY is the row and animFrameBodyX the column of the 40x44 body cell. The pair
        /// also selects the head, shoulder and backpack offsets, the arm angle, the body rotation
        /// and the hitbox special cases.
        /// </summary>
        protected int animFrameBodyY = 0;

        /// <summary>
        /// Head sheet column, 0 to 4. animate_head_lookAtPlayer picks it from the vertical angle to
        /// the target, and 2 is the level look.
        /// </summary>
        protected int animFrameHeadX = 2;

        protected float animTimerBody = 0f;

        /// <summary>
        /// Arm and weapon rotation in radians. Aiming eases it toward the target, the default pose
        /// snaps it, and fireWeapon and muzzlePosition read it.
        /// </summary>
        protected float armRotationRad;

        /// <summary>
        /// Jetpack flame animation. Update advances the row every 41 ms and wraps it back to 0
        /// after 2, giving a three-frame loop.
        /// </summary>
        float animTimerJetpack = 0;

        int animFrameJetpackY = 0;

        protected bool drawJetFlame = false;

        /// <summary>
        /// Update clears this flag at its start, so it only hides the backpack in a frame where
        /// something sets it after that point.
        /// </summary>
        protected bool suppressBackpackDrawing;

        protected SpriteEffects spriteEffectsHead;

        protected SpriteEffects spriteEffectsArm;

        /// <summary>
        /// Body rows start at this y in the sheet. The 36-pixel head rows occupy the space above
        /// it.
        /// </summary>
        protected const int HEAD_FRAMES_END_AT_THIS_Y = 108;

        /// <summary>
        /// A value of -1 in either bound means no idle bounds were set, which patrolType reads as
        /// Wander.
        /// </summary>
        float idleMinX = -1f;

        float idleMaxX = -1f;

        /// <summary>
        /// Example: bounds 100 and 140 give a width of 40, under 64, so Stationary. Bounds 100 and
        /// 400 give Patrol. Unset bounds give Wander. A bound of 0 counts as set.
        /// </summary>
        protected InvaderPatrolType patrolType {
            get {
                if (IdleBounds_MinX < 0 || IdleBounds_MaxX < 0)
                    return InvaderPatrolType.Wander;
                else if (IdleBounds_Width < 64f)
                    return InvaderPatrolType.Stationary;
                else
                    return InvaderPatrolType.Patrol;
            }
        }

        protected enum InvaderPatrolType
        {
            Stationary, Patrol, Wander
        }

        /// <summary>
        /// Multiplier on SIGHT_RADIUS. Initialize sets it from _defaultSightRange.
        /// </summary>
        public float SightRange = 1f;

        /// <summary>
        /// -9999 means no override. bodyRotationRad treats any value below -999 as unset and uses
        /// the velocity angle instead.
        /// </summary>
        protected float overrideBodyRotationRad = -9999f;

        /// <summary>
        /// Added to drawOrigin to give bodyPosition, so every part placed from bodyPosition moves
        /// with it.
        /// </summary>
        protected Vector2 offsetVector = Vector2.Zero;

        /// <summary>
        /// Scale from sheet pixels to world units. Every local offset is multiplied by it, so a
        /// 40x44 body cell is drawn 160x176 at 4.
        /// </summary>
        protected float drawScale = 4f;

        /// <summary>
        /// Grey level from 0 to 255 used to tint every sprite layer. WeaponReflectColor scales the
        /// reflect colour by the same fraction.
        /// </summary>
        protected float drawBrightness = 255f;

        /// <summary>
        /// standardBehaviour handles Idle, Patrol and Taunt in both modes and Attack only while
        /// active. In the unaware branch any other state is turned into Idle, and in the active
        /// branch other states get no handling here.
        /// </summary>
        protected enum InvaderState
        {
            Idle, Patrol, Attack, Taunt, Rush, Dodge, Reflected
        }
        /// <summary>
        /// Sets the 64x152 body and collision flags. The invader ignores general collisions but
        /// still collides with tiles and pass-through tiles.
        /// </summary>
        public E_InvaderBase()
            : base()
        {
            Width = 64;
            Height = 152;

            weight = WEIGHT;

            ignoreAllCollisions = true;
            collidesWithTiles = true;
            collidesWithPassThruTiles = true;

            maxHealth = 2000;
            damage = 10;
            knockback = 20;

            pointWorth = PointWorth_EnemyMajor;
        }

        protected static bool SHIELD_INVADERS_DIE_WITHOUT_SHIELD
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Loads the one shared sheet that every part in Draw is cut from, before the base class
        /// loads its own content.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            base.loadContent();
        }

        /// <summary>
        /// Clears alive directly and skips die, so no death bullets, sound, particles or corpse are
        /// produced.
        /// </summary>
        public void KillMe()
        {
            alive = false;
        }

        /// <summary>
        /// Sets maxHealth and then health from it, so the invader starts at full health.
        /// </summary>
        public void RefreshHealth()
        {
            maxHealth = MIRIZODifficultyEngine.GetValue(_healthGrunt);
            health = MaxHealth;
        }

        /// <summary>
        /// Sets health as given, with no clamp against maxHealth.
        /// </summary>
        public void SetHealth(int health)
        {
            this.health = health;
        }

        public InvaderHeadType HeadType
        {
            get
            {
                return headType;
            }
            set
            {
                headType = value;
            }
        }

        public InvaderWeaponType WeaponType
        {
            get
            {
                return weaponType;
            }
            set
            {
                weaponType = value;
                // Choosing the grenade also forces the BlackOps head, so a later HeadType
                // assignment is the only way to change that head.
                if (weaponType == InvaderWeaponType.Grenade)
                {
                    HeadType = InvaderHeadType.BlackOps;
                }
            }
        }

        public InvaderBackpackType BackpackType
        {
            get
            {
                return backpackType;
            }
            set
            {
                backpackType = value;
            }
        }

        /// <summary>
        /// Spawns the shot from muzzlePosition along armForwardVector. Rifle and rocket go through
        /// FireBullet aimed at a point 512 units along the arm, with a random speed from their
        /// tables. The grenade is a separate entity launched at 30 units per frame along the arm.
        /// An unknown weapon type fires nothing.
        /// </summary>
        protected void fireWeapon()
        {
            switch (WeaponType)
            {
                case InvaderWeaponType.Rifle:
                    FireBullet(muzzlePosition, muzzlePosition + armForwardVector * 512f, true, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_rifleShotSpeedMin), MIRIZODifficultyEngine.GetValue(_rifleShotSpeedMax)), BulletStyle.Blast96, InvaderColour, 0, "AUTO", true);
                    MakeBulletParticle(muzzlePosition, armForwardVector, BulletStyle.Blast96, InvaderColour);
                    break;
                case InvaderWeaponType.RocketLauncher:
                    FireBullet(muzzlePosition, muzzlePosition + armForwardVector * 512f, false, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_rocketShotSpeedMin), MIRIZODifficultyEngine.GetValue(_rocketShotSpeedMax)), BulletStyle.Ball256, InvaderColour, 0, "AUTO", true);
                    MakeBulletParticle(muzzlePosition, armForwardVector, BulletStyle.Ball256, InvaderColour);
                    break;
                case InvaderWeaponType.Grenade:
                    EnemyBullet_Grenade grenade = (EnemyBullet_Grenade)MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Grenade>(muzzlePosition, armForwardVector * 30f);
                    grenade.ReflectType = InvaderColour;
                    // With the cheat flag set, the grenade becomes unreflectable whatever the
                    // invader's colour.
                    if (MIRIZOCheatEngine.UnreflectableBullets)
                        grenade.ReflectType = ReflectType.Unreflectable;
                    // Shakes the camera only when the invader is within three quarters of the view
                    // width from the camera centre.
                    if (((Center - Game1.Camera.Center).Length()) < Game1.Camera.ViewArea.Width * .75f)
                        Game1.Camera.Shake(12, .95f);
                    MIRIZOAudioEngine.PlaySound("Generic Shoot Big Bullet", Center, 1f, -99f, true);
                    // The grenade flash is drawn 24 units farther along the arm than its spawn
                    // point.
                    MakeBulletParticle(muzzlePosition + armForwardVector * 24f, armForwardVector, BulletStyle.Ball128, InvaderColour);
                    break;
            }
        }

        /// <summary>
        /// how long before shooting
        /// </summary>
        protected int getWeaponWarmup()
        {
            // Warm-up time in milliseconds for Attack phase 1. An unknown weapon type waits 1000.
            switch (WeaponType)
            {
                case InvaderWeaponType.Rifle:
                    return MIRIZODifficultyEngine.GetValue(_rifleWarmUp);
                case InvaderWeaponType.RocketLauncher:
                    return MIRIZODifficultyEngine.GetValue(_rocketWarmUp);
                case InvaderWeaponType.Grenade:
                    return MIRIZODifficultyEngine.GetValue(_grenadeWarmUp);
                default:
                    return 1000;
            }
        }

        /// <summary>
        /// Rocket and grenade fire once per attack. For an unknown type the count is 0: phase 2
        /// still makes one empty fireWeapon call, then shotCounter drops below zero and the attack
        /// ends.
        /// </summary>
        protected int getWeaponShotCount()
        {
            switch (WeaponType)
            {
                case InvaderWeaponType.Rifle:
                    return MIRIZODifficultyEngine.GetValue(_rifleShotCount);
                case InvaderWeaponType.RocketLauncher:
                    return 1;
                case InvaderWeaponType.Grenade:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Delay before the next shot in phase 2. The 999 for the single-shot weapons never passes
        /// in practice because their counter ends the attack after the first shot.
        /// </summary>
        protected int getWeaponCooldown()
        {
            switch (WeaponType)
            {
                case InvaderWeaponType.Rifle:
                    return MIRIZODifficultyEngine.GetValue(_rifleShotCooldown);
                case InvaderWeaponType.RocketLauncher:
                    return 999;
                case InvaderWeaponType.Grenade:
                    return 999;
                default:
                    return 50;
            }
        }

        protected InvaderState EnemyState
        {
            get
            {
                return enemyState;
            }
            set
            {
                // Assigning the current state again keeps the phase and timer running. Only a real
                // change restarts the new state at phase 0.
                if (enemyState != value)
                {
                    attackTimer = 0f;
                    attackPhase = 0;
                }
                enemyState = value;

            }
        }

        /// <summary>
        /// Runs one frame of behaviour, with elapsedTimeMilliseconds used for all timers. While
        /// unaware, the invader cycles Idle, Patrol and sometimes Taunt, and checks sight each
        /// frame. While active, it cycles Idle and Patrol and then attacks when in range. Each
        /// state's attackPhase steps through setup, timed action and exit.
        /// </summary>
        protected void standardBehaviour(float elapsedTimeMilliseconds)
        {
            if (isActive == false)
            {
                // An unaware invader can never be reflected against, whatever its colour.
                ReflectType = ReflectType.Unreflectable;
                switch (EnemyState)
                {
                    case InvaderState.Idle:
                        genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12);
                        velocity.X = 0f;
                        if (attackPhase == 0)
                        {
                            // Phase 0 picks a random pause of 750 to 2000 ms, phase 1 counts it
                            // down, phase 2 chooses a facing, and the next call moves to Patrol.
                            attackTimer = Game1.RandomNumber.Next(750, 2000);
                            attackPhase += 1;
                        }
                        else if (attackPhase == 1)
                        {
                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0)
                            {
                                attackTimer = 0f;
                                attackPhase += 1;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            if (patrolType == InvaderPatrolType.Patrol)
                            {
                                // Example: facing left with MinX less than one tile from
                                // IdleBounds_MinX, the invader turns right. Near an edge but
                                // already facing away from it, it keeps its facing. Away from the
                                // edges it turns on a random check.
                                float distFromMinBound = Math.Abs(IdleBounds_MinX - MinX);
                                float distFromMaxBound = Math.Abs(IdleBounds_MaxX - MaxX);
                                if ((distFromMinBound < Game1.TileSize) || (distFromMaxBound < Game1.TileSize))//at edge; if distance less than 1 tile
                                {
                                    if (((isFacingRight == false) && (distFromMinBound < Game1.TileSize)) || ((isFacingRight == true) && (distFromMaxBound < Game1.TileSize)))
                                    {
                                        isFacingRight = !isFacingRight;
                                    }
                                }
                                else
                                {
                                    if (MIRIZOUtility.GetRandomBool(25))
                                    {
                                        isFacingRight = !isFacingRight;//random change direction
                                    }
                                }
                            }
                            else if (patrolType == InvaderPatrolType.Wander)
                            {
                                if (MIRIZOUtility.GetRandomBool())
                                {
                                    isFacingRight = !isFacingRight;//random change direction
                                }
                            }
                            
                            // Moving to phase 3 sends the next frame to the else branch, which
                            // switches to Patrol.
                            attackPhase += 1;
                            attackTimer = 0;
                        }
                        else
                        {
                            EnemyState = InvaderState.Patrol;
                        }
                        break;
                    case InvaderState.Patrol:
                        if (attackPhase == 0)
                        {
                            velocity.X = 0f;
                            attackTimer = Game1.RandomNumber.Next(1000, 2000);
                            attackPhase += 1;
                            // Stationary invaders skip walking by jumping to phase 99, which goes
                            // straight to the stop-and-decide branch.
                            if (patrolType == InvaderPatrolType.Stationary)
                            {
                                attackPhase = 99;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            if (OnGround)
                            {
                                if (isFacingRight)
                                {
                                    velocity.X = 5f;
                                }
                                else
                                {
                                    velocity.X = -5f;
                                }
                                genericAnimate(elapsedTimeMilliseconds, 1, 0, 5, 13);
                                // Blocked by a wall while grounded, the invader jumps at -24 to
                                // climb over it.
                                if (OnWall)
                                {
                                    velocity.Y = -24f;
                                    playSound_Jump();
                                }
                            }
                            else
                            {
                                // Falling faster than 15 while still against the wall means the
                                // jump did not clear it, so the invader stops and turns around.
                                if ((Velocity.Y > 15f) && OnWall)
                                {
                                    velocity.X = 0f;
                                    isFacingRight = !isFacingRight;
                                }
                            }
                            attackTimer -= elapsedTimeMilliseconds;
                            if (OnGround)
                            {
                                // Walking stops only on the ground, either when the timer runs out
                                // or, for Patrol bounds, when the body's edge has passed the bound
                                // in the direction of travel.
                                if (attackTimer <= 0 || ((patrolType == InvaderPatrolType.Patrol) && ((velocity.X < 0 && MinX < IdleBounds_MinX) || (velocity.X > 0 && MaxX > IdleBounds_MaxX))))
                                {
                                    velocity.X = 0f;
                                    attackPhase += 1;
                                    attackTimer = 0f;
                                }
                            }
                        }
                        else
                        {
                            velocity.X = 0f;
                            // A random check with 8 chooses Taunt; otherwise the invader goes back
                            // to Idle.
                            if (MIRIZOUtility.GetRandomBool(8))
                            {
                                EnemyState = InvaderState.Taunt;
                            }
                            else
                            {
                                EnemyState = InvaderState.Idle;
                            }
                        }
                        break;
                    case InvaderState.Taunt:
                        velocity.X = 0f;
                        // Three timed steps: hold body frame 0 for 600 ms and play the taunt
                        // sound, animate row 3 columns 4 and 5 at 16 fps for 800 ms, then wait 600
                        // ms and return to Idle.
                        if (attackPhase == 0)
                        {
                            animFrameBodyX = 0;
                            animFrameBodyY = 0;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 600f)
                            {
                                MIRIZOAudioEngine.PlaySound("Invader Taunt", Center);
                                attackPhase += 1;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            genericAnimate(elapsedTimeMilliseconds, 3, 4, 5, 16);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 800f)
                            {
                                attackPhase += 1;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 600f)
                            {
                                EnemyState = InvaderState.Idle;
                            }
                        }
                        break;
                    default:
                        EnemyState = InvaderState.Idle;
                        break;
                }
                //spot player?
                Vector2 vp1 = Game1.Player.Center - Center;
                // The player is spotted inside SIGHT_RADIUS only if the dot product with
                // forwardVector is positive, that is, on the side the invader faces. Example:
                // facing right with the player to the left gives a negative dot, so the player is
                // not seen.
                if ((vp1.Length() < SIGHT_RADIUS) && (Vector2.Dot(forwardVector, MIRIZOUtility.NormalizedVectorFacingTarget(headPosition, Game1.Player.Center)) > 0f))
                {
                    Activate();
                    SetPlayerTarget(Game1.Player);
                }
                // Player two is checked after player one, so when both are seen in the same frame
                // the target ends up as PlayerTwo.
                if (Game1.IsCoop) {// accounting for player two
                    Vector2 vp2 = Game1.PlayerTwo.Center - Center;
                    if ((vp2.Length() < SIGHT_RADIUS) && (Vector2.Dot(forwardVector, MIRIZOUtility.NormalizedVectorFacingTarget(headPosition, Game1.PlayerTwo.Center)) > 0f)) {
                        Activate();
                        SetPlayerTarget(Game1.PlayerTwo);
                    }
                }
                // Unaware invaders keep the default arm pose and look straight ahead, whatever
                // their state.
                animate_arm_defaultRotation();
                animate_head_lookForward();

            }
            else //active
            {
                switch (EnemyState)
                {
                    // Facing follows the target only when it is outside the body's horizontal
                    // extent. A target between MinX and MaxX leaves the facing as it was.
                    case InvaderState.Idle:
                        //update facing always
                        if (PlayerTarget.Center.X < MinX)
                        {
                            isFacingRight = false;
                        }
                        if (PlayerTarget.Center.X > MaxX)
                        {
                            isFacingRight = true;
                        }
                        ReflectType = ReflectType.Unreflectable;
                        genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12);
                        velocity.X = 0f;
                        if (attackPhase == 0)
                        {
                            // Picks the active pause. In co-op, on a random check, it retargets to
                            // whichever player is closer.
                            attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_activeIdleTimeMin), MIRIZODifficultyEngine.GetValue(_activeIdleTimeMax));
                            if (Game1.IsCoop) {//swapping player targets
                                if (MIRIZOUtility.GetRandomBool()) {
                                    Vector2 vp1 = Game1.Player.Center - Center;
                                    if (vp1.Length() < (Game1.PlayerTwo.Center - Center).Length()) {
                                        SetPlayerTarget(Game1.Player);
                                    }
                                    else {
                                        SetPlayerTarget(Game1.PlayerTwo);
                                    }
                                }
                            }
                            attackPhase += 1;
                        }
                        else if (attackPhase == 1)
                        {
                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0)
                            {
                                attackTimer = 0f;
                                attackPhase += 1;
                            }
                        }
                        else
                        {
                            EnemyState = InvaderState.Patrol;
                        }
                        animate_arm_defaultRotation();
                        animate_head_lookAtPlayer();
                        break;
                    case InvaderState.Patrol:
                        //for updating facing
                        if (PlayerTarget.Center.X < MinX)
                        {
                            isFacingRight = false;
                        }
                        if (PlayerTarget.Center.X > MaxX)
                        {
                            isFacingRight = true;
                        }
                        // As in Idle, the invader is unreflectable while walking. Only the attack
                        // warm-up makes it reflectable.
                        ReflectType = ReflectType.Unreflectable;
                        if (attackPhase == 0)
                        {
                            velocity.X = 0f;
                            attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_activePatrolTimeMin), MIRIZODifficultyEngine.GetValue(_activePatrolTimeMax));
                            attackPhase += 1;
                            if (patrolType == InvaderPatrolType.Stationary)
                            {
                                attackPhase = 99;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            if (OnGround)
                            {
                                if (isFacingRight)
                                {
                                    // Active walking uses the speed table instead of the fixed 5
                                    // used while unaware.
                                    velocity.X = MIRIZODifficultyEngine.GetValue(_activeWalkSpeed);
                                }
                                else
                                {
                                    velocity.X = -MIRIZODifficultyEngine.GetValue(_activeWalkSpeed);
                                }
                                // Animation speed scales with walk speed against entry 0 of the
                                // table, so the feet keep pace with movement.
                                genericAnimate(elapsedTimeMilliseconds, 1, 0, 5, MIRIZODifficultyEngine.GetValue(_activeWalkSpeed) / (float)_activeWalkSpeed[0] * 13);
                                if (OnWall)
                                {
                                    velocity.Y = -24f;
                                    playSound_Jump();
                                }
                            }
                            else
                            {
                                if (Velocity.Y > 15f && OnWall)
                                {
                                    velocity.X = 0f;
                                    isFacingRight = !isFacingRight;
                                }
                            }
                            attackTimer -= elapsedTimeMilliseconds;
                            //if done triggering
                            if (OnGround)
                            {
                                // Unlike unaware patrol, active walking ignores the idle bounds
                                // and stops only when the timer runs out.
                                if (attackTimer <= 0)
                                {
                                    velocity.X = 0f;
                                    attackPhase += 1;
                                    attackTimer = 0f;
                                }
                            }
                        }
                        else
                        {
                            velocity.X = 0f;
                            // Attack is attempted only within ATTACK_RADIUS_MAX. beginAttack does
                            // nothing in this class, so unless a derived type changes state there,
                            // this branch runs again on the next frame.
                            if ((Center - PlayerTarget.Center).Length() < ATTACK_RADIUS_MAX)
                            {
                                beginAttack();
                            }
                            else
                            {
                                EnemyState = InvaderState.Idle;
                            }
                        }
                        animate_arm_defaultRotation();
                        animate_head_lookAtPlayer();
                        break;
                    // Four phases: reaction delay, aiming warm-up, firing, and lowering the arm.
                    // Entered from Activate, attackTimer starts at minus the reaction delay.
                    // Entered from elsewhere, it starts at 0, so the warm-up begins after about 50
                    // ms.
                    case InvaderState.Attack:
                        velocity.X = 0f;
                        // From phase 1 on, the body is held on row 0 frame 6, the aiming pose,
                        // whose offsets the arm and muzzle use.
                        if (attackPhase > 0)
                        {
                            animFrameBodyX = 6;//safety set
                            animFrameBodyY = 0;
                        }
                        if (attackPhase == 0)
                        {
                            genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12);
                            animate_arm_defaultRotation();
                            animate_head_lookAtPlayer();
                            velocity.X = 0f;
                            shotCounter = 0;
                            shotTimer = 0f;
                            attackTimer += elapsedTimeMilliseconds;
                            // Once the negative reaction delay has run out, the body snaps to the
                            // aiming pose for the last 50 ms before the warm-up.
                            if (attackTimer >= 0f)//pause before begin
                            {
                                animFrameBodyX = 6;
                                animFrameBodyY = 0;
                            }
                            if (attackTimer >= 50f)
                            {
                                // Example: a rifle with a 750 ms warm-up and 1 shot. attackTimer
                                // becomes 750, shotCounter becomes 1, and the invader takes its
                                // colour as ReflectType while aiming.
                                attackTimer = getWeaponWarmup();
                                shotCounter = getWeaponShotCount();
                                MIRIZOAudioEngine.PlaySound("Invader Attack Warning", Center);
                                ReflectType = InvaderColour;
                                shotTimer = 0f;
                                attackPhase += 1;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // During warm-up the arm eases toward the target every frame while the
                            // timer counts down to the first shot.
                            animate_arm_aimAtPlayer();
                            animate_head_lookAtPlayer();
                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0)
                            {
                                attackPhase += 1;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            animate_arm_aimAtPlayer();
                            animate_head_lookAtPlayer();
                            // The reflectable window closes as soon as firing begins.
                            ReflectType = ReflectType.Unreflectable;
                            //shoot logic
                            shotTimer -= elapsedTimeMilliseconds;
                            // shotTimer is 0 on entry, so the first shot fires on the first frame
                            // of this phase. Later shots wait the weapon's cooldown.
                            if (shotTimer <= 0)
                            {
                                fireWeapon();

                                shotTimer = getWeaponCooldown();
                                // The rocket ends the attack at once by switching to Taunt, which
                                // resets the phase. Setting shotCounter to 999 before the
                                // decrement leaves 998, so the finish check below cannot run in
                                // the same frame.
                                if (WeaponType == InvaderWeaponType.RocketLauncher)//BIG exception for the RL
                                {
                                    EnemyState = InvaderState.Taunt;
                                    shotCounter = 999;
                                    shotTimer = 999;
                                }
                                shotCounter -= 1;
                            }
                            // Example: a rifle with 1 shot goes from 1 to 0 after firing, so phase
                            // 3 starts on the same frame.
                            if (shotCounter <= 0)//finished?
                            {
                                attackPhase += 1;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // The arm eases back toward its default angle at 7.5 percent per
                            // frame, scaled by TimeSpeed, and the state returns to Idle after 100
                            // ms.
                            armRotationRad = MathHelper.Lerp(armRotationRad, armRotationRadDefault, .075f * MIRIZOTimeEngine.TimeSpeed);

                            animate_head_lookForward();

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 100f)
                            {
                                EnemyState = InvaderState.Idle;
                            }
                        }
                        break;
                    // Plays row 3 forward from frame 0 to 3 at one frame per 41 ms, holds frame 3
                    // for 75 ms, plays back down to 0 and returns to Idle: about 360 ms in all.
                    case InvaderState.Taunt:
                        animFrameBodyY = 3;
                        if (attackPhase == 0)
                        {
                            animFrameBodyX = 0;
                            animTimerBody = 0f;
                            attackPhase += 1;
                            attackTimer = 0f;
                        }
                        else if (attackPhase == 1)
                        {
                            animTimerBody += elapsedTimeMilliseconds;
                            if (animTimerBody >= 41f)
                            {
                                animFrameBodyX += 1;
                                animTimerBody = 0f;
                            }
                            if (animFrameBodyX >= 3)
                            {
                                attackPhase += 1;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            animFrameBodyX = 3;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 75f)
                            {
                                attackPhase += 1;
                                attackTimer = 0f;

                            }
                        }
                        else
                        {
                            animTimerBody += elapsedTimeMilliseconds;
                            if (animTimerBody >= 41f)
                            {
                                animFrameBodyX -= 1;
                                animTimerBody = 0f;
                            }
                            // Stepping below frame 0 ends the taunt. The frame is put back to 0
                            // first so no invalid column is drawn.
                            if (animFrameBodyX < 0)
                            {
                                animFrameBodyX = 0;
                                EnemyState = InvaderState.Idle;
                            }
                        }
                        animate_arm_defaultRotation();
                        animate_head_lookForward();
                        break;
                }
            }
        }

        protected float IdleBounds_MinX
        {
            get
            {
                return idleMinX;
            }
        }

        protected float IdleBounds_MaxX
        {
            get
            {
                return idleMaxX;
            }
        }

        protected float IdleBounds_Width
        {
            get
            {
                return Math.Abs(IdleBounds_MinX - IdleBounds_MaxX);
            }
        }

        /// <summary>
        /// The patrol edge checks compare MinX with the first bound and MaxX with the second, so
        /// minX should be the left bound. A value of -1 in either bound turns patrolling back into
        /// wandering.
        /// </summary>
        public void SetIdleBounds(float minX, float maxX)
        {
            idleMinX = minX;
            idleMaxX = maxX;
        }

        /// <summary>
        /// Example: with a view 1280 wide and SightRange 1, an unaware invader sees 640 units. The
        /// value follows the camera's current view width.
        /// </summary>
        protected float SIGHT_RADIUS {
            get {
                return (Game1.Camera.ViewArea.Width * .5f) * SightRange;
            }
        }

        protected float ATTACK_RADIUS_MIN {
            get {
                return Game1.Camera.ViewArea.Width * .25f;
            }
        }

        /// <summary>
        /// Example: with a view 1280 wide, an active invader attacks only when its target is within
        /// 960 units of its centre.
        /// </summary>
        protected float ATTACK_RADIUS_MAX {
            get {
                return Game1.Camera.ViewArea.Width * .75f;
            }
        }

        /// <summary>
        /// Has effect only on the first call while unaware. Later calls return at once, so repeated
        /// sightings or hits do not restart an attack.
        /// </summary>
        public virtual void Activate()
        {
            if (isActive)
            {
                return;
            }
            else
            {
                isActive = true;
                attackPhase = 0;
                attackTimer = 0f;
            }

            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfImmediateAttack)))
            {
                // The state is set before the negative timer. The setter zeroes attackTimer on a
                // state change, so the reverse order would lose the reaction delay.
                EnemyState = InvaderState.Attack;
                attackTimer = -Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_reactionTimeMin), MIRIZODifficultyEngine.GetValue(_reactionTimeMax));
            }
            else
            {
                EnemyState = InvaderState.Patrol;
            }
        }

        public override void Initialize()
        {
            // The hitboxes are made and parked offscreen before base.Initialize, and their
            // ReflectType is set below, so none is live in the spot where it was created.
            hb_T = (EnemyHitbox)MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this); hb_T.Teleport(new Vector2(-9999f));
            hb_M = (EnemyHitbox)MIRIZOEntityEngine.Make_EnemyHitbox(56, 56, this); hb_M.Teleport(new Vector2(-9999f));
            hb_B = (EnemyHitbox)MIRIZOEntityEngine.Make_EnemyHitbox(56, 56, this); hb_B.Teleport(new Vector2(-9999f));

            base.Initialize();

            isActive = false;

            // Clears the idle bounds on every Initialize, so a spawner has to call SetIdleBounds
            // afterwards for Patrol or Stationary behaviour.
            idleMinX = -1f;
            idleMaxX = -1f;

            weight = WEIGHT;

            drawJetFlame = false;

            offsetVector = Vector2.Zero;

            overrideBodyRotationRad = -9999f;

            ReflectType = ReflectType.Unreflectable;
            hb_T.ReflectType = ReflectType.Unreflectable;
            hb_M.ReflectType = ReflectType.Unreflectable;
            hb_B.ReflectType = ReflectType.Unreflectable;

            SightRange = (float)MIRIZODifficultyEngine.GetValue(_defaultSightRange) * .01f;

            shotTimer = 0;
            shotCounter = 0;

            drawBrightness = 255;
            drawScale = 4f;

            pointWorth = PointWorth_EnemyMajor;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            suppressBackpackDrawing = false;
            // Ground state and vertical speed are read before base.Update moves the body. Example:
            // landing after falling at 12 plays the landing sound and shakes the camera; landing
            // at 8 does neither.
            bool prevOnGround = onGround;
            float prevVelocityY = Velocity.Y;
            base.Update(elapsedTimeMilliseconds);
            if (onGround && prevOnGround == false && prevVelocityY > 10f)
            {
                MIRIZOAudioEngine.PlaySound("Invader Land", Center, .85f, -99f);
                Game1.Camera.Shake(16, .975f);
            }

            // Row 0 frames 7 to 9 hide all three hitboxes. In every other pose they follow the
            // head, body and lower-body points.
            if (animFrameBodyY == 0 && (animFrameBodyX >= 7 && animFrameBodyX <= 9))
            {
                hb_T.Teleport(new Vector2(-9999f));
                hb_M.Teleport(new Vector2(-9999f));
                hb_B.Teleport(new Vector2(-9999f));
            }
            else
            {
                hb_T.Teleport(hitboxPositionT);
                hb_M.Teleport(hitboxPositionM);
                hb_B.Teleport(hitboxPositionB);
            }
            //anim timers
            animTimerJetpack += elapsedTimeMilliseconds;
            if (animTimerJetpack >= 41f)
            {
                animFrameJetpackY++;
                if (animFrameJetpackY > 2)
                    animFrameJetpackY = 0;
                animTimerJetpack = 0f;
            }
        }

        /// <summary>
        /// Makes three particles in random directions, each placed between a quarter of Radius and
        /// the full Radius from the centre, moving outward at a random speed.
        /// </summary>
        private void makeDamageParticles()
        {
            Vector2 angle = Vector2.Zero;
            for (int i = 0; i < 3; i++)
            {
                angle = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + angle * Game1.RandomNumber.Next((int)(Radius / 4), (int)(Radius)), angle * Game1.RandomNumber.Next(2, 8), 0f, new Rectangle(288, 162, 12, 12), null, Color.White, 255, 0f, 0f, 0f, Game1.RandomNumber.Next(40, 60) * .1f, .9f, 0, 0, false, 0, -1, false, false);
            }
        }

        private void playSound_Jump()
        {
            MIRIZOAudioEngine.PlaySound("Invader Jump", Center);
        }

        private void playSound_Death()
        {
            MIRIZOAudioEngine.PlaySound("Invader Death", Center);
        }

        private void playSound_Hurt()
        {
            MIRIZOAudioEngine.PlaySound("Invader Hurt", Center);
        }

        /// <summary>
        /// Explosion, sound, shake and then alive is cleared directly. die is not called, so no
        /// corpse, death bullets or point handling from die.
        /// </summary>
        public void StruckHighway()
        {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center + new Vector2(0, 50f), 7, 6f, false);
            MIRIZOAudioEngine.PlaySound("Invader Explode", Center, 1f, -99f, true);
            Game1.Camera.Shake(20, .95f);
            alive = false;
        }

        /// <summary>
        /// Death bullets and the corpse only appear when the player caused the death. Sound and
        /// particles always play.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer)
            {
                fireDeathBullets(Enemy.DeathBulletStyle.Burst, InvaderColour);
            }
            playSound_Death();
            if (killedByPlayer)
            {
                spawnCorpse();
            }
            makeDamageParticles();
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Any damage wakes an unaware invader before the base class applies the hit.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            if (!isActive)
            {
                Activate();
            }
            playSound_Hurt();
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Always spawns a corpse and turns its horizontal velocity leftward. It calls base.die and
        /// skips this class's die, so no death bullets and no second corpse are made.
        /// </summary>
        public void WasHitByDebris()
        {
            playSound_Death();
            Enemy corpse = spawnCorpse();
            //toss
            if (corpse.Velocity.X > 0)
                corpse.Velocity *= new Vector2(-1f,1f);
            
            makeDamageParticles();
            base.die(true);
        }

        /// <summary>
        /// The corpse flies away from player one and this invader turns to face back along the
        /// launch. Example: with the player to the right, X becomes negative, so isFacingRight is
        /// true. The corpse copies head, backpack, facing and colour. The weapon is thrown as a
        /// separate entity from the arm.
        /// </summary>
        protected virtual Enemy spawnCorpse()
        {
            Vector2 launchVelocity = new Vector2((float)Game1.RandomNumber.Next(8, 13), (float)(-Game1.RandomNumber.Next(8, 13)));
            if (Game1.Player.Center.X > Center.X)
                launchVelocity.X = launchVelocity.X * -1;
            if (launchVelocity.X > 0)
            {
                isFacingRight = false;
            }
            else
            {
                isFacingRight = true;
            }
            E_Invader_Outro corpse = (E_Invader_Outro)MIRIZOEntityEngine.MakeGenericEntity<E_Invader_Outro>(Center, launchVelocity);
            corpse.HeadType = HeadType;
            corpse.BackpackType = BackpackType;
            corpse.IsFacingRight = isFacingRight;
            corpse.InvaderColour = InvaderColour;
            // The same variable is reused for the weapon's launch: a random direction scaled by 6
            // to 15.
            launchVelocity = MIRIZOUtility.GetRandomVector2(-20, 20) * (float)Game1.RandomNumber.Next(6, 16);//repurpose velocity here for the weapon
            E_Invader_OutroWeapon c2 = (E_Invader_OutroWeapon)MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroWeapon>(corpseWeaponSpawnPos, launchVelocity);
            c2.RotationRad = armRotationRad;
            c2.WeaponColour = InvaderColour;
            c2.IsFacingRight = IsFacingRight;
            c2.WeaponType = WeaponType;
            return corpse;
        }

        /// <summary>
        /// Places the thrown weapon at the arm's grip. It uses a fixed scale of 4 rather than
        /// drawScale and is mirrored and rotated like the muzzle.
        /// </summary>
        private Vector2 corpseWeaponSpawnPos
        {
            get
            {
                Vector2 localOffset = new Vector2(-5f, -16f);
                if (WeaponType == InvaderWeaponType.RocketLauncher)
                {
                    localOffset = new Vector2(-10f, -1f);
                }
                return shoulderPosition + Vector2.Transform(localOffset * 4f * transformVector, Matrix.CreateRotationZ(armRotationRad));
            }
        }

        #region Effects

        /// <summary>
        /// Two layered smoke particles along the velocity angle. The tint is a pink by default and
        /// an orange-yellow when the invader is Yellow.
        /// </summary>
        protected void MakeColouredSmoke(Vector2 center, Vector2 velocity)
        {
            float velocityRad = MIRIZOUtility.Vector2ToRadians(velocity);
            Color colour = new Color(252, 54, 255);
            if (InvaderColour == ReflectType.Yellow)
            {
                colour = new Color(255, 201, 54);
            }
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, velocity, -2f, new Rectangle(36, 156, 18, 18), null,
                colour, 255, 0f, velocityRad, 0f, 5f, 1f, 22, 5, true, 0, -1, true, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, velocity, -2f, new Rectangle(192, 174, 18, 18), null,
                Color.White, 192, 0f, velocityRad, 0f, 5f, 1f, 22, 3, true, 0, -1, true, false);
        }

        #endregion

        #region Hitboxes

        Vector2 hitboxPositionT
        {
            get
            {
                return headPosition;
            }
        }

        /// <summary>
        /// In the dive pose, row 4 frame 6, the body box is centred horizontally but kept 32 units
        /// above the body's bottom edge.
        /// </summary>
        Vector2 hitboxPositionM
        {
            get
            {
                //if diving, center x but use maxY - constant 
                if (animFrameBodyY == 4 && animFrameBodyX == 6)
                    return new Vector2(bodyPosition.X, MaxY - 32f);
                return bodyPosition;
            }
        }

        /// <summary>
        /// In the dive pose the lower box sits 50 units ahead of the body box in the facing
        /// direction. Otherwise it is 52 units, 13 sheet pixels times 4, below the body centre,
        /// turned with the body rotation.
        /// </summary>
        Vector2 hitboxPositionB
        {
            get
            {
                if (animFrameBodyY == 4 && animFrameBodyX == 6)
                {
                    if (isFacingRight)
                    {
                        return hitboxPositionM + new Vector2(50f, 0);
                    }
                    else
                    {
                        return hitboxPositionM + new Vector2(-50f, 0);
                    }
                }
                return bodyPosition + Vector2.Transform(new Vector2(0f, 13f * 4f), Matrix.CreateRotationZ(bodyRotationRad));
            }
        }

        #endregion

        /// <summary>
        /// Does nothing here, so explosions only affect invaders whose type overrides it.
        /// </summary>
        public virtual void WasHitByExplosion(Vector2 attackPosition)
        {
        }

        #region Animate Methods

        /// <summary>
        /// Column 2 is the level look. The head is mirrored when the invader faces left.
        /// </summary>
        protected void animate_head_lookForward()
        {
            animFrameHeadX = 2;
            spriteEffectsHead = SpriteEffects.None;
            if (!isFacingRight)
                spriteEffectsHead = SpriteEffects.FlipHorizontally;
        }

        protected void animate_head_lookAtPlayer()
        {
            // Picks the head column from the dot product of the body's up direction with the
            // direction to the target. Example: a target straight above gives about 1 and column
            // 0, a level target gives column 2, and a target straight below gives column 4.
            float headUpDotPlayer = Vector2.Dot(MIRIZOUtility.SafeNormalize(upVector), MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));
            if (headUpDotPlayer > .95f)
            {
                animFrameHeadX = 0;
            }
            else if (headUpDotPlayer > .5f)
            {
                animFrameHeadX = 1;
            }
            else if (headUpDotPlayer > -.5f)
            {
                animFrameHeadX = 2;
            }
            else if (headUpDotPlayer > -.95f)
            {
                animFrameHeadX = 3;
            }
            else
            {
                animFrameHeadX = 4;
            }

            // Despite its name, this flag means the head sprite should be flipped. It starts as
            // the normal flip for facing left and is inverted when the target is behind, so the
            // head looks back over the shoulder.
            bool resolvedIsFacingRight = false;

            if (!isFacingRight)
                resolvedIsFacingRight = true;

            float headFacingDotPlayer = Vector2.Dot(MIRIZOUtility.SafeNormalize(forwardVector), MIRIZOUtility.NormalizedVectorFacingTarget(headPosition, PlayerTarget.Center));

            if (headFacingDotPlayer < 0) {
                resolvedIsFacingRight = !resolvedIsFacingRight;
            }

            if (resolvedIsFacingRight) {
                spriteEffectsHead = SpriteEffects.FlipHorizontally;
            }
            else {
                spriteEffectsHead = SpriteEffects.None;
            }
        }

        /// <summary>
        /// Snaps the arm to the angle stored for the current body frame and mirrors the weapon with
        /// the body.
        /// </summary>
        protected void animate_arm_defaultRotation()
        {
            armRotationRad = armRotationRadDefault;
            if (isFacingRight)
            {
                spriteEffectsArm = SpriteEffects.None;
            }
            else
            {
                spriteEffectsArm = SpriteEffects.FlipHorizontally;
            }
        }

        protected void animate_arm_aimAtPlayer()
        {
            // Each frame the arm direction moves 15 percent of the way toward the target, scaled
            // by TimeSpeed, so aiming lags a moving target.
            Vector2 diffFromPlayerNormalized = MIRIZOUtility.NormalizedVectorFacingTarget(shoulderPosition, PlayerTarget.Center);
            Vector2 armForwardVector = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(armRotationRad));
            Vector2 lerpedForwardVector = Vector2.Lerp(armForwardVector, diffFromPlayerNormalized, .15f * MIRIZOTimeEngine.TimeSpeed);
            armRotationRad = MIRIZOUtility.Vector2ToRadians(lerpedForwardVector);
            // Inside the band of ±0.1 on X the previous flip is kept, so an arm pointing straight
            // up or down does not flicker. The body facing is then taken from the arm.
            if (lerpedForwardVector.X > .1f)
            {
                spriteEffectsArm = SpriteEffects.None;
            }
            if (lerpedForwardVector.X < -.1f)
            {
                spriteEffectsArm = SpriteEffects.FlipHorizontally;
            }

            if (spriteEffectsArm == SpriteEffects.None){
                isFacingRight = true;
            }
            else {
                isFacingRight = false;
            }
        }

        public bool IsFacingRight
        {
            get
            {
                return isFacingRight;
            }
            set
            {
                isFacingRight = value;
            }
        }

        /// <summary>
        /// Multiplying a local offset by this mirrors its X when facing left, so each offset table
        /// only needs values for facing right.
        /// </summary>
        protected Vector2 transformVector
        {
            get
            {
                if (isFacingRight)
                    return new Vector2(1, 1);
                return new Vector2(-1, 1);
            }
        }

        protected float bodyRotationRad
        {
            get
            {
                // Only the jump frames, row 1 frames 8 and 9, and the dive frames, row 4 frames 4
                // and 5, rotate the body: along the velocity, or by the override on the dive
                // frames. Every other pose is upright.
                if (animFrameBodyY == 1)
                {
                    if (animFrameBodyX == 8 || animFrameBodyX == 9)
                    {
                        return MIRIZOUtility.Vector2ToRadians(Velocity);
                    }
                }
                if (animFrameBodyY == 4)
                {
                    if (animFrameBodyX == 4 || animFrameBodyX == 5)
                    {
                        if (overrideBodyRotationRad < -999)
                        {
                            return MIRIZOUtility.Vector2ToRadians(Velocity);
                        }
                        else
                        {
                            return overrideBodyRotationRad;
                        }
                    }
                }
                return 0f;
            }
        }

        protected float headRotationRad
        {
            get
            {
                if (animFrameBodyY == 4)
                {
                    if (animFrameBodyX == 4 || animFrameBodyX == 5)
                    {
                        return bodyRotationRad;
                    }
                }
                // In the jump pose and the dive frame (4,6) the head turns 90 degrees from the
                // body, the sign following the facing.
                if (animFrameBodyY == 1 && (animFrameBodyX == 8 || animFrameBodyX == 9) || animFrameBodyY == 4 && animFrameBodyX == 6)
                {
                    if (isFacingRight)
                    {
                        return bodyRotationRad - MathHelper.ToRadians(90);
                    }
                    else
                    {
                        return bodyRotationRad + MathHelper.ToRadians(90);
                    }
                }
                return 0f;
            }
        }

        protected Vector2 forwardVector
        {
            get
            {
                if (isFacingRight)
                    return new Vector2(1, 0);
                return new Vector2(-1, 0);
            }
        }

        /// <summary>
        /// Example: with no body rotation, facing right turns (1,0) by -90 degrees and facing left
        /// turns (-1,0) by 90 degrees. Both give (0,-1), which is up on screen.
        /// </summary>
        protected Vector2 upVector
        {
            get
            {
                if (isFacingRight)
                {
                    return Vector2.Transform(forwardVector, Matrix.CreateRotationZ(bodyRotationRad + MathHelper.ToRadians(-90f)));
                }
                return Vector2.Transform(forwardVector, Matrix.CreateRotationZ(bodyRotationRad + MathHelper.ToRadians(90f)));
            }
        }

        /// <summary>
        /// The head type's numeric value is the row of the head sheet, each 36 pixels tall.
        /// </summary>
        int animFrameHeadY
        {
            get
            {
                return (int)HeadType;
            }
        }

        /// <summary>
        /// The flinch vector is added here, so every drawn part and the head and body hitboxes
        /// shake together when hit.
        /// </summary>
        Vector2 drawOrigin
        {
            get
            {
                return Center + FlinchVector;
            }
        }

        protected Vector2 bodyPosition
        {
            get
            {
                return drawOrigin + offsetVector;
            }
        }

        /// <summary>
        /// Looks up the head's offset for the current body frame in sheet pixels, then scales,
        /// mirrors and rotates it with the body. Example: frame (0,0) facing right gives (-1,-14)
        /// times 4, so (-4,-56) from bodyPosition. An unmatched frame returns -9999, which parks
        /// the head hitbox and sprite offscreen.
        /// </summary>
        protected Vector2 headPosition
        {
            get
            {
                Vector2? localOffset = null;
                if (animFrameBodyY == 0)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(-1f, -14f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(-2f, -14f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(-1f, -14f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(1f, -12f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(0f, -13f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(7f, -3f);
                    }
                    else if (animFrameBodyX == 6)
                    {
                        localOffset = new Vector2(1f, -11f);
                    }
                    //idle
                }
                else if (animFrameBodyY == 1)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(0f, -12f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(0f, -13f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(0f, -14f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(0f, -12f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(0f, -13f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(0f, -14f);
                    }
                    //moving'
                    else if (animFrameBodyX == 6)
                    {
                        localOffset = new Vector2(-2f, -17f);
                    }
                    else if (animFrameBodyX == 7)
                    {
                        localOffset = new Vector2(-1f, -16f);
                    }
                    else
                    {
                        localOffset = new Vector2(-8f, -10f);
                    }
                    //moving'
                }
                else if (animFrameBodyY == 2)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(0f, -16f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(1f, -13f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(0f, -15f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(1f, -14f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(1f, -13f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(0f, -14f);
                    }
                    else if (animFrameBodyX == 7)
                    {
                        localOffset = new Vector2(0f, -16f);
                    }
                    else if (animFrameBodyX == 8)
                    {
                        localOffset = new Vector2(1f, -13f);
                    }
                    else if (animFrameBodyX == 9)
                    {
                        localOffset = new Vector2(0f, -15f);
                    }
                    //wall
                }
                else if (animFrameBodyY == 3)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(-3f, -14f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(-13f, -17f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(-14f, -17f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(-15f, -15f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(4f, -8f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(4f, -9f);
                    }
                    //down
                }
                else
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(-7f, -17f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(1f, -14f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(3f, -5f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(4f, 1f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(-4f, -18f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(-4f, -18f);
                    }
                    else if (animFrameBodyX == 6)
                    {
                        localOffset = new Vector2(-19f, 11f);
                    }
                    //messy ones
                }
                if (!localOffset.HasValue)
                {
                    return new Vector2(-9999f);//off screen
                }
                return bodyPosition + Vector2.Transform(localOffset.Value * drawScale * transformVector, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }

        /// <summary>
        /// Shoulder anchor for the arm, weapon sprite and muzzle, built the same way as
        /// headPosition. Row 4 has no entries, so in those poses the weapon is drawn at the
        /// offscreen point.
        /// </summary>
        protected Vector2 shoulderPosition
        {
            get
            {
                Vector2? localOffset = null;
                if (animFrameBodyY == 0)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(0f, -4f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(-1f, -4f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(0f, -4f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(2f, -2f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(1f, -3f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(6f, 1f);
                    }
                    else if (animFrameBodyX == 6)
                    {
                        localOffset = new Vector2(6f, 1f);
                    }
                    //idle
                }
                else if (animFrameBodyY == 1)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(1f, -1f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(1f, -2f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(1f, -3f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(1f, -1f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(1f, -2f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(1f, -3f);
                    }
                    //moving'
                    else if (animFrameBodyX == 6)
                    {
                        localOffset = new Vector2(2f, -5f);
                    }
                    else if (animFrameBodyX == 7)
                    {
                        localOffset = new Vector2(2f, -6f);
                    }
                    //moving'
                }
                else if (animFrameBodyY == 2)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(2f, -5f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(2f, -6f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(2f, -7f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(2f, -6f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(3f, -6f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(3f, -7f);
                    }
                    else if (animFrameBodyX == 7)
                    {
                        localOffset = new Vector2(2f, -5f);
                    }
                    else if (animFrameBodyX == 8)
                    {
                        localOffset = new Vector2(2f, -6f);
                    }
                    else if (animFrameBodyX == 9)
                    {
                        localOffset = new Vector2(2f, -7f);
                    }
                    //wall crawl
                }
                else if (animFrameBodyY == 3)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(0f, -4f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(-6f, -6f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(-7f, -6f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(-8f, -5f);
                    }
                    //lie down
                }
                if (!localOffset.HasValue)
                {
                    return new Vector2(-9999f);//off screen
                }
                return bodyPosition + Vector2.Transform(localOffset.Value * drawScale * transformVector, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }

        /// <summary>
        /// Angle in degrees for each body frame, with 135 for any unlisted frame. Multiplying by
        /// transformVector.X mirrors it: 135 degrees facing left becomes -135 degrees.
        /// </summary>
        protected float armRotationRadDefault
        {
            get
            {
                float armAngleDeg = 135f;
                if (animFrameBodyY == 0)
                {
                    if (animFrameBodyX == 0)
                    {
                        armAngleDeg = 135f;
                    }
                    else if (animFrameBodyX == 1)
                    {
                        armAngleDeg = 131f;
                    }
                    else if (animFrameBodyX == 2)
                    {
                        armAngleDeg = 127f;
                    }
                    else if (animFrameBodyX == 3)
                    {
                        armAngleDeg = 129f;
                    }
                    else if (animFrameBodyX == 4)
                    {
                        armAngleDeg = 133f;
                    }
                    else if (animFrameBodyX == 5)
                    {
                        armAngleDeg = 135f;
                    }
                    else if (animFrameBodyX == 6)
                    {
                        armAngleDeg = 90f;
                    }
                    //idle
                }
                else if (animFrameBodyY == 1)
                {
                    if (animFrameBodyX == 0)
                    {
                        armAngleDeg = 135f;
                    }
                    else if (animFrameBodyX == 1)
                    {
                        armAngleDeg = 130f;
                    }
                    else if (animFrameBodyX == 2)
                    {
                        armAngleDeg = 125f;
                    }
                    else if (animFrameBodyX == 3)
                    {
                        armAngleDeg = 120f;
                    }
                    else if (animFrameBodyX == 4)
                    {
                        armAngleDeg = 125f;
                    }
                    else if (animFrameBodyX == 5)
                    {
                        armAngleDeg = 130f;
                    }
                    //moving'
                    else if (animFrameBodyX == 6)
                    {
                        armAngleDeg = 115f;
                    }
                    else if (animFrameBodyX == 7)
                    {
                        armAngleDeg = 120f;
                    }
                    //moving'
                }
                else if (animFrameBodyY == 2)
                {
                    if (animFrameBodyX == 0)
                    {
                        armAngleDeg = 150f;
                    }
                    else if (animFrameBodyX == 1)
                    {
                        armAngleDeg = 120f;
                    }
                    else if (animFrameBodyX == 2)
                    {
                        armAngleDeg = 135f;
                    }
                    else if (animFrameBodyX == 3)
                    {
                        armAngleDeg = 133f;
                    }
                    else if (animFrameBodyX == 4)
                    {
                        armAngleDeg = 135f;
                    }
                    else if (animFrameBodyX == 5)
                    {
                        armAngleDeg = 137f;
                    }
                    //wall crawl
                }
                else if (animFrameBodyY == 3)
                {
                    if (animFrameBodyX == 0)
                    {
                        armAngleDeg = 50f;
                    }
                    else if (animFrameBodyX == 1)
                    {
                        armAngleDeg = 25f;
                    }
                    else if (animFrameBodyX == 2)
                    {
                        armAngleDeg = 15f;
                    }
                    else if (animFrameBodyX == 3)
                    {
                        armAngleDeg = 10f;
                    }
                    //down
                }
                return MathHelper.ToRadians(armAngleDeg) * transformVector.X;
            }
        }

        /// <summary>
        /// The arm sprite points up at rotation 0. Example: at 90 degrees, the aiming pose's
        /// default facing right, (0,-1) becomes (1,0), pointing forward.
        /// </summary>
        protected Vector2 armForwardVector
        {
            get
            {
                return Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(armRotationRad));
            }
        }

        /// <summary>
        /// Offset from the shoulder to the barrel tip for each weapon, in sheet pixels, scaled,
        /// mirrored and turned by the arm rotation. An unknown weapon fires from the shoulder
        /// itself.
        /// </summary>
        protected Vector2 muzzlePosition
        {
            get
            {
                Vector2 localOffset = Vector2.Zero;
                switch (WeaponType)
                {
                    case InvaderWeaponType.Rifle:
                        localOffset = new Vector2(-5f, -40f);
                        break;
                    case InvaderWeaponType.RocketLauncher:
                        localOffset = new Vector2(-10f, -35f);
                        break;
                    case InvaderWeaponType.Grenade:
                        localOffset = new Vector2(8f, -34f);
                        break;
                }
                return shoulderPosition + Vector2.Transform(localOffset * drawScale * transformVector, Matrix.CreateRotationZ(armRotationRad));
            }
        }

        /// <summary>
        /// Backpack anchor for each body frame, built like headPosition. It is also the base of the
        /// jet flame, and row 4 frame 3 has no entry, so the backpack is drawn offscreen in that
        /// pose.
        /// </summary>
        protected Vector2 backpackPosition
        {
            get
            {
                Vector2? localOffset = null;
                if (animFrameBodyY == 0)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(0f, -4f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(0f, -4f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(0f, -3f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(0f, -4f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(8f, 0f);
                    }
                    else if (animFrameBodyX == 6)
                    {
                        localOffset = new Vector2(2f, -4f);
                    }
                    //idle
                }
                else if (animFrameBodyY == 1)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(0f, -3f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(0f, -3f);
                    }
                    //moving'
                    else if (animFrameBodyX == 6)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 7)
                    {
                        localOffset = new Vector2(0f, -3f);
                    }
                    else if (animFrameBodyX == 8)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 9)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    //jump
                }
                else if (animFrameBodyY == 2)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(0f, -1f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(0f, -3f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(0f, -3f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(0f, -2f);
                    }
                    //wall crawl
                }
                else if (animFrameBodyY == 3)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(-4f, -1f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(-9f, -3f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(-10f, -3f);
                    }
                    else if (animFrameBodyX == 3)
                    {
                        localOffset = new Vector2(-11f, -2f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(3f, -3f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(3f, -2f);
                    }
                    //lie down
                }
                else if (animFrameBodyY == 4)
                {
                    if (animFrameBodyX == 0)
                    {
                        localOffset = new Vector2(-2f, -3f);
                    }
                    else if (animFrameBodyX == 1)
                    {
                        localOffset = new Vector2(2f, -1f);
                    }
                    else if (animFrameBodyX == 2)
                    {
                        localOffset = new Vector2(4f, 0f);
                    }
                    else if (animFrameBodyX == 4)
                    {
                        localOffset = new Vector2(3f, -3f);
                    }
                    else if (animFrameBodyX == 5)
                    {
                        localOffset = new Vector2(3f, -3f);
                    }
                    //dive
                }
                if (!localOffset.HasValue)
                {
                    return new Vector2(-9999f);//off screen
                }
                return bodyPosition + Vector2.Transform(localOffset.Value * drawScale * transformVector, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }

        /// <summary>
        /// The flame sits 14 sheet pixels below and 3 behind the backpack anchor, turned with the
        /// body.
        /// </summary>
        protected Vector2 jetpackFlamePosition
        {
            get
            {
                return backpackPosition + Vector2.Transform(new Vector2(-3f, 14f) * drawScale * transformVector, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }

        protected SpriteEffects spriteEffectsBody
        {
            get
            {
                if (isFacingRight)
                {
                    return SpriteEffects.None;
                }
                return SpriteEffects.FlipHorizontally;
            }
        }

        /// <summary>
        /// Sets the row and steps the column once per 1000 / FPS ms: 12 fps gives about 83 ms. A
        /// column outside the range, including one left over from another pose, restarts at
        /// minAnimFrameX.
        /// </summary>
        protected void genericAnimate(float elapsedTimeMilliseconds, int animFrameY, int minAnimFrameX, int maxAnimFrameX, float FPS = 12f)
        {
            animFrameBodyY = animFrameY;

            animTimerBody += elapsedTimeMilliseconds;
            if (animTimerBody >= 1000 / FPS)
            {
                animFrameBodyX++;
                animTimerBody = 0f;
            }
            if (animFrameBodyX < minAnimFrameX || animFrameBodyX > maxAnimFrameX)
            {
                animFrameBodyX = minAnimFrameX;
            }

            // The timer is zero only right after a step, so footsteps sound once as walk frames 0
            // and 3 begin.
            if (animTimerBody == 0 && animFrameBodyY == 1)
            {
                if (animFrameBodyX == 0 || animFrameBodyX == 3)
                {
                    Player.PlayEnvironmentalSound_Walk(Center);
                }
            }
        }

        /// <summary>
        /// Puts the invader straight into a given pose and facing, with the head level and the arm
        /// at its default angle for that frame.
        /// </summary>
        public void AssumeAnimation(int frameX, int frameY, bool facingRight)
        {
            animFrameBodyX = frameX;
            animFrameBodyY = frameY;
            isFacingRight = facingRight;
            animate_head_lookForward();
            animate_arm_defaultRotation();
        }

        /// <summary>
        /// Called from active Patrol when the target is in range. It does nothing here, so the
        /// state only changes if a derived type's override changes it.
        /// </summary>
        protected virtual void beginAttack()
        {
        }

        #endregion

        #region Drawing Damage

        /// <summary>
        /// Yellow invaders use a copy of every sprite 400 pixels to the right in the sheet. Other
        /// colours use the left copy.
        /// </summary>
        protected int TEXTURE_X_OFFSET
        {
            get
            {
                if (InvaderColour == ReflectType.Yellow)
                {
                    return 400;
                }
                return 0;
            }
        }

        protected float drawBrightnessPercent
        {
            get
            {
                return (float)drawBrightness / (float)255;
            }
        }

        /// <summary>
        /// Opaque grey tint from drawBrightness. 255 draws the sprites unchanged.
        /// </summary>
        protected Color drawColor
        {
            get
            {
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }

        /// <summary>
        /// Reflect colour darkened by the same fraction as drawBrightness, keeping its alpha. This
        /// is the tint for the weapon's second layer.
        /// </summary>
        protected Color WeaponReflectColor
        {
            get
            {
                Color reflectColor = ReflectColour;
                return new Color((byte)(reflectColor.R * drawBrightnessPercent), (byte)(ReflectColour.G * drawBrightnessPercent), (byte)(ReflectColour.B * drawBrightnessPercent), reflectColor.A);
            }
        }

        /// <summary>
        /// Reflect colour taken from the head hitbox rather than from the invader itself.
        /// </summary>
        protected Color BodyReflectColour
        {
            get
            {
                return hb_T.ReflectColour;
            }
        }

        #endregion

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw order sets layering: flame, then backpack, weapon, body and head, each drawn
            // over the last, then base drawing and, with the cheat flag, the hitboxes.
            if (drawJetFlame)// we want it drawn behind if its going
            {
                if (backpackType == InvaderBackpackType.Jetpack || backpackType == InvaderBackpackType.AirTank)
                {
                    spriteBatch.Draw(spriteSheet, jetpackFlamePosition, new Rectangle(TEXTURE_X_OFFSET + 180, 328 + animFrameJetpackY * 22, 32, 22), drawColor, bodyRotationRad, new Vector2(16f, 11f), drawScale, spriteEffectsBody, 0f);
                }
            }
            if (!suppressBackpackDrawing)
                drawBackpack(spriteBatch);
            drawWeapon(spriteBatch);
            // Example: frame (6,0) cuts the 40x44 cell at x 240, y 108, offset by
            // TEXTURE_X_OFFSET. It is drawn around its centre (20,22) with the body rotation.
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(TEXTURE_X_OFFSET + animFrameBodyX * 40, HEAD_FRAMES_END_AT_THIS_Y + animFrameBodyY * 44, 40, 44), drawColor, bodyRotationRad, new Vector2(20f, 22f), drawScale, spriteEffectsBody, 0f);
            drawHead(spriteBatch);
            base.Draw(spriteBatch);
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_T.Draw(spriteBatch);
                hb_M.Draw(spriteBatch);
                hb_B.Draw(spriteBatch);
            }
        }

        protected void drawHead(SpriteBatch spriteBatch)
        {
            // Any holiday moves to head art 220 pixels to the right. Three holidays also force one
            // head row, whatever the head type.
            int offset = TEXTURE_X_OFFSET;
            if (Game1.Instance.CurrentHolidayState != Game1.HolidayState.None)
            {
                offset += 220;
            }
            //holiday shenanigans
            int finalAnimFrameHeadY = animFrameHeadY;
            if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.XMas)
            {
                finalAnimFrameHeadY = (int)InvaderHeadType.Normal;
            }
            else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Halloween)
            {
                finalAnimFrameHeadY = (int)InvaderHeadType.Recon;
            }
            else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Birthday)
            {
                finalAnimFrameHeadY = (int)InvaderHeadType.BlackOps;
            } 
            spriteBatch.Draw(spriteSheet, headPosition, new Rectangle(offset + animFrameHeadX * 36, finalAnimFrameHeadY * 36, 36, 36), drawColor, headRotationRad, new Vector2(18f, 18f), drawScale, spriteEffectsHead, 0f);
        }

        /// <summary>
        /// Each backpack is drawn around the centre of its own cell, so the origins are half its
        /// sizes. A type with no case here draws no backpack.
        /// </summary>
        private void drawBackpack(SpriteBatch spriteBatch)
        {
            switch (backpackType)
            {
                case InvaderBackpackType.Shield:
                    spriteBatch.Draw(spriteSheet, backpackPosition, new Rectangle(TEXTURE_X_OFFSET + 212, 328, 44, 52), drawColor, bodyRotationRad, new Vector2(22f, 26f), drawScale, spriteEffectsBody, 0f);
                    break;
                case InvaderBackpackType.Jetpack:
                    spriteBatch.Draw(spriteSheet, backpackPosition, new Rectangle(TEXTURE_X_OFFSET + 96, 328, 52, 34), drawColor, bodyRotationRad, new Vector2(26f, 17f), drawScale, spriteEffectsBody, 0f);
                    break;
                case InvaderBackpackType.AirTank:
                    spriteBatch.Draw(spriteSheet, backpackPosition, new Rectangle(TEXTURE_X_OFFSET + 148, 328, 32, 34), drawColor, bodyRotationRad, new Vector2(16f, 17f), drawScale, spriteEffectsBody, 0f);
                    break;
            }
        }

        /// <summary>
        /// Each weapon is drawn twice on the same transform: the plain sprite with the brightness
        /// tint, then a second layer tinted with WeaponReflectColor.
        /// </summary>
        private void drawWeapon(SpriteBatch spriteBatch)
        {
            switch (WeaponType)
            {
                case InvaderWeaponType.Rifle:
                    spriteBatch.Draw(spriteSheet, shoulderPosition, new Rectangle(TEXTURE_X_OFFSET + 308, 328, 34, 46), drawColor, armRotationRad, new Vector2(17f, 39f), drawScale, spriteEffectsArm, 0f);
                    spriteBatch.Draw(spriteSheet, shoulderPosition, new Rectangle(TEXTURE_X_OFFSET + 342, 328, 34, 46), WeaponReflectColor, armRotationRad, new Vector2(17f, 39f), drawScale, spriteEffectsArm, 0f);
                    break;
                case InvaderWeaponType.RocketLauncher:
                    spriteBatch.Draw(spriteSheet, shoulderPosition, new Rectangle(TEXTURE_X_OFFSET, 328, 48, 68), drawColor, armRotationRad, new Vector2(24f, 35f), drawScale, spriteEffectsArm, 0f);
                    spriteBatch.Draw(spriteSheet, shoulderPosition, new Rectangle(TEXTURE_X_OFFSET + 48, 328, 48, 68), WeaponReflectColor, armRotationRad, new Vector2(24f, 35f), drawScale, spriteEffectsArm, 0f);
                    break;
                case InvaderWeaponType.Grenade:
                    spriteBatch.Draw(spriteSheet, shoulderPosition, new Rectangle(TEXTURE_X_OFFSET + 308, 374, 46, 68), drawColor, armRotationRad, new Vector2(23f, 35f), drawScale, spriteEffectsArm, 0f);
                    spriteBatch.Draw(spriteSheet, shoulderPosition, new Rectangle(TEXTURE_X_OFFSET + 354, 374, 46, 68), WeaponReflectColor, armRotationRad, new Vector2(23f, 35f), drawScale, spriteEffectsArm, 0f);
                    break;
            }
        }

    }
}
