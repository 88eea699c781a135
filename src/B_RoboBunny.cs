/*
 * A boss enemy that cycles through three attack states. In Idle it fires volleys of bullets at the
 * player, with an air dash after each shot. In Malfunction it rains debris near the player and
 * then spawns a shuttle entity above them. In Grenade it dashes to one side, fans out yellow
 * grenades, then aims a final purple grenade at the player. Update runs a state machine keyed on
 * BossState, stepping attackPhase and accumulating attackTimer in milliseconds; the BossState
 * setter clears both whenever the state changes. Idle chooses the next state through
 * GetRandomBossState, and the other two states return to Idle. The air dash is shared: a non-zero
 * airDashTarget starts it, UpdateAirDash moves toward it each frame and clears it on arrival, and
 * Draw and the hitboxes react to it.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class B_RoboBunny : Boss
    {
        #region Difficulty
        /// <summary>
        /// Each difficulty table holds four values that MIRIZODifficultyEngine.GetValue chooses
        /// between. Time values are in milliseconds because they are compared against attackTimer,
        /// which accumulates elapsedTimeMilliseconds.
        /// </summary>
        private int[] _health = new int[]{1800, 1900, 2000, 2100};
        private int[] _damage = new int[]{10, 10, 10, 10};
        /// <summary>
        /// Multiplied by a unit direction in UpdateAirDash, so this is the distance covered per
        /// update. The arrival test also scales it by the extra updates, for example 20 * (9 + 1) =
        /// 200 units.
        /// </summary>
        private int[] _airDashSpeed = new int[]{20, 24, 28, 30};
        private int[] _airDashExtraUpdates = new int[]{9, 10, 11, 12};
        /// <summary>
        /// Set as a negative attackTimer in Idle, which then counts up to zero as the pause before
        /// a volley.
        /// </summary>
        private int[] _idlePauseBetweenVolleys = new int[]{700, 600, 500, 400};
        /// <summary>
        /// Idle phases 1 through this value are volleys. With 2 volleys, phase 3 resets the pose
        /// and phase 4 is the cooldown.
        /// </summary>
        private int[] _idleNumberOfVolleys = new int[]{2, 2, 3, 3};
        private int[] _idleBulletsPerVolley = new int[]{4, 5, 5, 6};
        /// <summary>
        /// Min and max are both reachable because Update calls Next(min, max + 1).
        /// </summary>
        private int[] _idleShotSpeedMin = new int[]{8, 9, 10, 11};
        private int[] _idleShotSpeedMax = new int[]{9, 10, 11, 13};
        private int[] _idleCooldownTime = new int[]{1000, 1000, 800, 500};
        private int[] _malfunctionWarningTime = new int[]{800, 700, 600, 400};
        private int[] _malfunctionPauseBeforeAttack = new int[]{400, 350, 300, 200};
        private int[] _malfunctionCooldownTime = new int[]{2200, 2000, 1750, 1500};
        private int[] _grenadeWarningTime = new int[]{900, 800, 650, 400};
        /// <summary>
        /// Also divides the 70 degree sweep and the total firing time. With 4 grenades each step is
        /// 70 / 4 = 17 degrees in integer math.
        /// </summary>
        private int[] _grenadeNumberOfGrenades = new int[]{4, 4, 4, 4};
        /// <summary>
        /// Split evenly across the grenades with integer division, so 800 / 4 gives one grenade
        /// every 200 ms.
        /// </summary>
        private int[] _grenadeTimeToShootAllNades = new int[]{800, 700, 600, 400};
        private int[] _grenadeSpeed = new int[]{21, 22, 22, 23};
        private int[] _grenadeFinalShotWarningTime = new int[]{1200, 1000, 750, 500};
        /// <summary>
        /// Passed as the second argument to OverrideAttributes on the final purple grenade only.
        /// </summary>
        private int[] _grenadeFinalShotExtraUpdates = new int[]{1, 1, 1, 1};
        private int[] _grenadeCooldownTime = new int[]{1500, 1500, 1400, 1100};
        /// <summary>
        /// These three tables are public static, unlike the others, and this class never reads them
        /// itself.
        /// </summary>
        public static int[] _malfShuttleFallSpeed = new int[]{22, 23, 25, 28};
        public static int[] _malfShuttleExtraUpdates = new int[]{1, 1, 1, 1};
        public static int[] _malfShuttleDebris = new int[]{4, 5, 6, 7};
        #endregion

        #region Textures
        private Texture2D spriteSheet;
        #endregion

        #region Audio
        /// <summary>
        /// Updated at Center every frame. It is silent in Idle, eases toward full volume in
        /// Malfunction phases 1 and 2, and eases back toward zero afterwards.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_malfunction;
        #endregion

        #region Hitbox Objects
        /// <summary>
        /// Two 80x80 hitboxes placed 84 units above and below Center along the body rotation.
        /// During a full-speed air dash they are moved to (-999, -999).
        /// </summary>
        private EnemyHitbox hitboxT;
        private EnemyHitbox hitboxB;
        #endregion

        #region Battle Logic
        private enum BunnyState
        {
            Idle, Malfunction, Grenade
        }
        /// <summary>
        /// Backing field for BossState; write through the property so timer and phase reset on a
        /// change.
        /// </summary>
        private BunnyState bossState;
        /// <summary>
        /// Milliseconds spent in the current phase. In Idle it can be negative, and the climb back
        /// to zero is the pause before a volley.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step within the current state; phase 0 is always the one-frame setup.
        /// </summary>
        private int attackPhase;
        #endregion
        #region FX
        /// <summary>
        /// Milliseconds of jitter left. States rewrite it every frame, so shaking lasts as long as
        /// they keep doing so.
        /// </summary>
        private float shakeTimer;
        private Vector2 shakeOffset = Vector2.Zero;
        /// <summary>
        /// Has three uses: shots fired in the current Idle volley, a millisecond accumulator for
        /// debris in Malfunction, and grenades fired in Grenade.
        /// </summary>
        private int shotCounter;
        /// <summary>
        /// Sprite sheet column. Idle loops 0 to 2 and uses 3 while shooting, Malfunction loops 0 to
        /// 2 and then holds 3, and Grenade loops 3 to 5.
        /// </summary>
        private int animFrameX;
        private float animTimer;
        private SpriteEffects spriteEffectsBody;
        /// <summary>
        /// Colour given to the grenades and to the bunny during the Grenade warnings; yellow for
        /// the fan, purple for the final shot.
        /// </summary>
        private ReflectType storedReflectType = ReflectType.Unreflectable;
        /// <summary>
        /// Paces the trail particles during an air dash and the arrival flash.
        /// </summary>
        private float fxTimer;
        /// <summary>
        /// Used by onTakeDamage. WasHitByReflectedGrenade declares a local of the same name
        /// instead.
        /// </summary>
        private Vector2 particleDirection = Vector2.Zero;
        #endregion

        #region Null Reference Helpers
        /// <summary>
        /// [0] is the most recently chosen state and [1] the one before, stored as ints. Both start
        /// at 0, which is Idle.
        /// </summary>
        private int[] pastBossStates = new int[2];
        #endregion

        #region Air Dash Helpers
        /// <summary>
        /// Vector2.Zero means no dash in progress; any other value is a dash that InAirDash reports
        /// and UpdateAirDash drives.
        /// </summary>
        private Vector2 airDashTarget = Vector2.Zero;
        #endregion
        #region Idle Helpers
        /// <summary>
        /// Direction the head faces in Idle and Grenade, and Draw skips head and arm while it is
        /// zero. Malfunction reuses it to hold the world position where the shuttle will appear.
        /// </summary>
        private Vector2 headLookAt = Vector2.Zero;
        /// <summary>
        /// Head sprite row: 0 facing right, 1 left, 2 up, 3 down, as chosen in the Idle shot code.
        /// </summary>
        private int headFrameY;
        /// <summary>
        /// Arm angle in radians. The unrotated muzzle axis points up, (0, -1).
        /// </summary>
        private float armRotationRad;
        private SpriteEffects spriteEffectsArm;
        /// <summary>
        /// Chooses the pistol arm sprite (true) or the grenade launcher sprite (false) in Draw.
        /// </summary>
        private bool usingPistols = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets size and combat stats. Initialize computes maxHealth and damage again with the same
        /// formulas, so the values in force are the ones read at initialization.
        /// </summary>
        public B_RoboBunny()
        {
            Width = 80;
            Height = 80;

            weight = 0f;

            // Scaled by the global boss health modifier and truncated; for example 1800 with a
            // modifier of 1.5 gives 2700.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 50;

            // The bunny ignores tiles and other entities. Its position is governed by the air
            // dash, velocity decay and the room clamps in Update.
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = 750;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboBunny");

            base.loadContent();
        }

        /// <summary>
        /// Passes the change to both hitboxes before the base class. The hitboxes are created in
        /// Initialize, so this and Activate must run after Initialize.
        /// </summary>
        public override void Deactivate()
        {
            hitboxB.Deactivate();
            hitboxT.Deactivate();
            base.Deactivate();
        }

        public override void Activate()
        {
            hitboxB.Activate();
            hitboxT.Activate();
            base.Activate();
        }

        /// <summary>
        /// Resets the fight to the start of Idle and builds the looping cue and a new pair of
        /// hitboxes. It recomputes the difficulty-based stats first.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_malfunction = MIRIZOAudioEngine.CreateLoopingCue("Robo-Bunny Magnet Loop", 0f, 0f);

            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            ignoreAllCollisions = false;

            // If bossState is already Idle the setter resets nothing, which is why phase and timer
            // are also cleared explicitly below.
            BossState = BunnyState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            animFrameX = 0;
            shotCounter = 0;
            headLookAt = Vector2.Zero;
            shakeOffset = Vector2.Zero;
            shakeTimer = 0;

            hitboxT = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);
            hitboxB = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, false);

            base.Initialize();

            // Set after base.Initialize, so this is the reflect type in place when Initialize
            // returns.
            ReflectType = ReflectType.Unreflectable;
        }
        #endregion

        #region Boss State Logic
        /// <summary>
        /// The setter clears attackTimer and attackPhase only when the state really changes.
        /// Assigning the current state again keeps its progress.
        /// </summary>
        private BunnyState BossState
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
        /// Returns the state chosen twice in a row, or 0 otherwise. History {2, 2} gives 2, so the
        /// next pick avoids Grenade; {1, 2} gives 0, which excludes nothing from a 1..2 range.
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

        private BunnyState LastBossState
        {
            get
            {
                return (BunnyState)pastBossStates[0];
            }
        }

        /// <summary>
        /// Picks a state from minState to maxState inclusive and records it in pastBossStates. Idle
        /// calls this with (1, 2, true), so Idle itself is never recorded and the history holds
        /// only Malfunction and Grenade after the first pick. That call allows one repeat but never
        /// three in a row.
        /// </summary>
        private BunnyState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            BunnyState newState = LastBossState;

            if (allowRepeats)
            {
                // If last-last state is not repeated, repeats will be allowed
                newState = (BunnyState)Game1.RandomNumber.Next(minState, maxState + 1);

                // But repeats of the SECOND last state will not occur
                while ((int)newState == StaleBossState)
                {
                    // This loop ends only when a value other than the stale state comes up, so the
                    // range must contain at least one other value.
                    newState = (BunnyState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // If last state is not repeated, there will be no repeats
                for (int x = 32; newState == LastBossState && x > 0; x--)
                {
                    // Rerolls at most 32 times, so on a run of bad rolls the last state can still
                    // come back.
                    newState = (BunnyState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            // Update past boss state logic
            pastBossStates[1] = pastBossStates[0];
            // Shifts the history so StaleBossState and LastBossState see the new pick on the next
            // call.
            pastBossStates[0] = (int)newState;

            // Send new state
            return newState;
        }
        #endregion

        #region Animation Logic
        /// <summary>
        /// Lets a caller set the body flip and the head row directly; nothing in this class calls
        /// it.
        /// </summary>
        public void SetAnimation(SpriteEffects spriteEffects, int headFrameY)
        {
            spriteEffectsBody = spriteEffects;
            this.headFrameY = headFrameY;
        }
        #endregion

        #region Update Logic
        /// <summary>
        /// Runs in a fixed order: audio, screen shake, state logic, hitbox placement, air dash,
        /// then base. The air dash runs after the hitboxes are placed, so during a full-speed dash
        /// its move to (-999, -999) is the position that stands for the frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Background Audio
            loopingCue_malfunction.Update(Center, 0, loopingCue_malfunction.Volume, 15);

            #region Shake Screen
            // While shakeTimer is positive, each frame picks a new random direction with length 5
            // to 9. Next(5, 10) excludes 10. The timer is refreshed to 50 by the states, so
            // shaking stops about 50 ms after they stop refreshing it.
            if (shakeTimer > 0)
            {
                shakeTimer -= elapsedTimeMilliseconds;
                if (shakeTimer <= 0)
                {
                    shakeTimer = 0;
                }

                // Each component lies in [-0.5, 0.5) before normalizing, giving a random
                // direction.
                shakeOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                shakeOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * Game1.RandomNumber.Next(5, 10);
            }
            else
            {
                shakeOffset = Vector2.Zero;
            }
            #endregion

            // Boss State Logic
            switch (BossState)
            {
                case BunnyState.Idle:
                    #region Setup
                    loopingCue_malfunction.Volume = 0;

                    // Every 125 ms the idle animation steps through columns 0, 1, 2 and wraps.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 125)
                    {
                        animTimer = 0;
                        animFrameX++;
                        if (animFrameX > 2)
                        {
                            animFrameX = 0;
                        }
                    }

                    usingPistols = true;

                    // The facing flips only once the player's centre is past MaxX or MinX. Between
                    // them, the previous facing is kept.
                    if (PlayerTarget.Center.X > MaxX)
                    {
                        spriteEffectsBody = SpriteEffects.None;
                    }
                    if (PlayerTarget.Center.X < MinX)
                    {
                        spriteEffectsBody = SpriteEffects.FlipHorizontally;
                    }

                    #endregion
                    // Setup frame: stop moving, clear the volley counter and start the first
                    // pause.
                    if (attackPhase == 0)
                    {
                        Velocity = Vector2.Zero;
                        animFrameX = 0;
                        shotCounter = 0;
                        headLookAt = Vector2.Zero;
                        attackPhase++;
                        // For example -700 ms at the first table entry, counted up to 0 in the
                        // pause branch below.
                        attackTimer = -MIRIZODifficultyEngine.GetValue(_idlePauseBetweenVolleys);
                    }
                    else if (attackPhase <= MIRIZODifficultyEngine.GetValue(_idleNumberOfVolleys))
                    {
                        // Nothing in a volley advances while dashing. Every shot starts a dash, so
                        // shots and dashes alternate.
                        if (!InAirDash)
                        {
                            // Volley finished: retarget a player, move to the next phase and start
                            // a new pause. After the last volley this lands on the reset phase.
                            if (shotCounter >= MIRIZODifficultyEngine.GetValue(_idleBulletsPerVolley))
                            {
                                GetNewPlayerTarget();
                                attackPhase++;
                                attackTimer = -MIRIZODifficultyEngine.GetValue(_idlePauseBetweenVolleys);
                                shotCounter = 0;
                            }

                            if (attackTimer < 0)
                            {
                                headLookAt = Vector2.Zero;
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 0)
                                {
                                    attackTimer = 0;

                                    // Free pass to fire BULLET?
                                    if (MIRIZOUtility.GetRandomBool())
                                    {
                                        shotCounter = 1;
                                    }
                                }
                            }
                            else
                            {
                                // attackTimer is exactly 0 only on the first frame after a pause
                                // or after the previous shot's reset, so one bullet is fired per
                                // shot window.
                                if (attackTimer == 0)
                                {
                                    // The bullet normally matches the player's reflect colour. A
                                    // difficulty-based chance switches it to the opposite one.
                                    ReflectType reflect = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    // Chance to fire an unreflectable bullet
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    {
                                        reflect = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    }

                                    // Arm and muzzle point at the player. The arm sprite is
                                    // mirrored when aiming left so it is not drawn upside down.
                                    Vector2 muzzlePointing = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);

                                    armRotationRad = muzzlePointing.Vector2ToRadians();
                                    if (muzzlePointing.X < 0)
                                    {
                                        spriteEffectsArm = SpriteEffects.FlipHorizontally;
                                    }
                                    else
                                    {
                                        spriteEffectsArm = SpriteEffects.None;
                                    }

                                    Enemy.FireBullet(
                                        shotOrigin: MuzzlePosition,
                                        shotTarget: PlayerTarget.Center,
                                        variance: true,
                                        shotSpeed: Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleShotSpeedMin), MIRIZODifficultyEngine.GetValue(_idleShotSpeedMax) + 1),
                                        bulletStyle: BulletStyle.Blast96,
                                        reflectType: reflect);

                                    // Muzzle flash at the same point the bullet leaves from, with
                                    // a random rotation.
                                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                                        MuzzlePosition,
                                        Vector2.Zero,
                                        0,
                                        new Rectangle(0, 26, 26, 26),
                                        null,
                                        Color.White,
                                        255,
                                        0,
                                        MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                                        0,
                                        4,
                                        1,
                                        32,
                                        8,
                                        true);
                                }

                                headLookAt = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);
                                // A dot product with straight up of at least 0.75 means within
                                // about 41 degrees of vertical. Those angles use the up and down
                                // rows; the rest choose left or right by the sign of X.
                                if (Vector2.Dot(headLookAt, new Vector2(0, -1)) >= 0.75f)
                                {
                                    headFrameY = 2;
                                }
                                else if (Vector2.Dot(headLookAt, new Vector2(0, -1)) <= -0.75f)
                                {
                                    headFrameY = 3;
                                }
                                else if (headLookAt.X < 0)
                                {
                                    headFrameY = 1;
                                }
                                else
                                {
                                    headFrameY = 0;
                                }

                                // Column 3 is the shooting pose, held for 50 ms after the shot.
                                animFrameX = 3;
                                attackTimer += elapsedTimeMilliseconds;
                                // After the 50 ms pose, the head and arm are hidden, a dash starts
                                // toward a new spot, and the shot is counted.
                                if (attackTimer >= 50)
                                {
                                    headLookAt = Vector2.Zero;
                                    armRotationRad = 0;
                                    animFrameX = 0;

                                    // True for the last shot of the volley. With 4 bullets, shots
                                    // are counted 0 to 3 and the one at 3 gets a dash into the
                                    // middle height band.
                                    getNewAirDashTarget(shotCounter >= MIRIZODifficultyEngine.GetValue(_idleBulletsPerVolley) - 1);
                                    attackTimer = 0;
                                    shotCounter++;
                                }
                            }
                        }
                    }
                    else if (attackPhase == MIRIZODifficultyEngine.GetValue(_idleNumberOfVolleys) + 1)
                    {
                        headLookAt = Vector2.Zero;
                        animFrameX = 0;
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else
                    {
                        // After the cooldown, hand over to Malfunction or Grenade. The setter
                        // resets the phase to 0.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_idleCooldownTime))
                        {
                            BossState = GetRandomBossState(1, 2, true);
                        }
                    }

                    break;
                case BunnyState.Malfunction:
                    #region Setup
                    // Every 41 ms, two spark particles appear 160 to 320 units out and fly
                    // outward, and columns 0 to 2 cycle. Phases 2 and later pin animTimer at -999,
                    // so both stop there.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 41)
                    {
                        Vector2 randomDirection;
                        for (int x = 0; x < 2; x++)
                        {
                            randomDirection = MIRIZOUtility.GetRandomVector2();
                            MIRIZOParticleEngine.GetInstance().MakeParticle(
                                Center + randomDirection * Game1.RandomNumber.Next(5 * 32, 10 * 32),
                                randomDirection * Game1.RandomNumber.Next(10, 20),
                                0,
                                new Rectangle(234, 0, 6, 17),
                                new Vector2(2, 2),
                                Color.White,
                                255,
                                0,
                                randomDirection.Vector2ToRadians(),
                                0,
                                4,
                                1,
                                Game1.RandomNumber.Next(20, 40),
                                3,
                                true);
                        }

                        animTimer = 0;
                        animFrameX++;
                        if (animFrameX > 2)
                        {
                            animFrameX = 0;
                        }
                    }
                    // Kept at 50 every frame so the bunny shakes for the whole state.
                    shakeTimer = 50;
                    #endregion
                    // Setup: pick the player to drop on and play the spark sound once.
                    if (attackPhase == 0)
                    {
                        GetNewPlayerTarget();
                        MIRIZOAudioEngine.PlaySound("Robo-Bunny Magnet Spark", Center);
                        animFrameX = 0;
                        headLookAt = Vector2.Zero;
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        // shotCounter accumulates milliseconds here, so debris spawns about every
                        // 48 ms. Each piece starts within 320 units of the player's x, 128 units
                        // below the camera's top edge.
                        shotCounter += (int)elapsedTimeMilliseconds;
                        if (shotCounter >= 48)
                        {
                            Level_4_launch_3.MakeParticle_Debris(new Vector2(PlayerTarget.Center.X + Game1.RandomNumber.Next(-10 * 32, 10 * 32), Game1.Camera.ViewArea.Top + 4 * 32), MIRIZOUtility.GetRandomVector2(5 * 32, 200) * Game1.RandomNumber.Next(20, 32), 600);
                            shotCounter = 0;
                        }

                        // Moves 12.5% of the remaining gap per frame, so the fade-in speed depends
                        // on the frame rate.
                        loopingCue_malfunction.Volume = MathHelper.Lerp(loopingCue_malfunction.Volume, 1, 0.125f);
                        attackTimer += elapsedTimeMilliseconds;
                        // At the end of the warning, the drop point is locked at the player's x,
                        // 320 units above the room's top. It is kept in headLookAt, which
                        // Malfunction does not draw.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_malfunctionWarningTime))
                        {
                            headLookAt = new Vector2(PlayerTarget.Center.X, BossRoom_MinY - 10 * 32);
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // Debris now centres on the locked x, not on the player's current
                        // position.
                        shotCounter += (int)elapsedTimeMilliseconds;
                        if (shotCounter >= 48)
                        {
                            Level_4_launch_3.MakeParticle_Debris(new Vector2(headLookAt.X + Game1.RandomNumber.Next(-10 * 32, 10 * 32), Game1.Camera.ViewArea.Top + 4 * 32), MIRIZOUtility.GetRandomVector2(5 * 32, 200) * Game1.RandomNumber.Next(20, 32), 600);
                            shotCounter = 0;
                        }

                        loopingCue_malfunction.Volume = MathHelper.Lerp(loopingCue_malfunction.Volume, 1, 0.125f);
                        // Keeps animTimer far below 41 so the animation and sparks stay frozen on
                        // column 3.
                        animTimer = -999;
                        animFrameX = 3;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_malfunctionPauseBeforeAttack))
                        {
                            MIRIZOAudioEngine.PlaySound("Robo-Bunny Big Part Drop", Center);
                            
                            // The shuttle is spawned at the locked point and given the room
                            // bounds.
                            B_RoboBunny_Shuttle shuttle = MIRIZOEntityEngine.MakeGenericEntity<B_RoboBunny_Shuttle>(headLookAt, Vector2.Zero);
                            shuttle.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                            
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else
                    {
                        // Cooldown: fade the loop out, then return to Idle once the difficulty's
                        // cooldown has passed.
                        loopingCue_malfunction.Volume = MathHelper.Lerp(loopingCue_malfunction.Volume, 0, 0.125f);
                        animTimer = -999;
                        animFrameX = 3;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_malfunctionCooldownTime))
                        {
                            BossState = BunnyState.Idle;
                        }
                    }
                    break;
                case BunnyState.Grenade:
                    #region Setup
                    // Grenade animation loops columns 3, 4 and 5 every 125 ms.
                    animTimer += elapsedTimeMilliseconds;
                    if (animTimer >= 125)
                    {
                        animTimer = 0;
                        animFrameX++;
                        if (animFrameX > 5)
                        {
                            animFrameX = 3;
                        }
                    }

                    // After setup, any velocity decays 10% per frame and Center is clamped one
                    // tile inside the room, for example the knockback from a reflected grenade.
                    // During a dash, UpdateAirDash rewrites Velocity after this.
                    if (attackPhase > 0)
                    {
                        if (Velocity.Length() > 0)
                        {
                            velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f);
                            center.X = MathHelper.Clamp(Center.X, BossRoom_MinX + Game1.TileSize, BossRoom_MaxX - Game1.TileSize);
                            center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY + Game1.TileSize, BossRoom_MaxY - Game1.TileSize);
                        }
                    }

                    usingPistols = false;

                    #endregion
                    // Setup: choose a side at random and start a dash there. The spot is 10% or
                    // 90% across the room and 52.5% down it. The body and head face the middle,
                    // and only a player matching yellow is targeted.
                    if (attackPhase == 0)
                    {
                        animFrameX = 3;
                        shotCounter = 0;
                        attackPhase++;
                        attackTimer = 0;
                        storedReflectType = ReflectType.Yellow;
                        GetNewPlayerTarget_MatchingReflectType(storedReflectType);
                        armRotationRad = 0;

                        if (MIRIZOUtility.GetRandomBool())
                        {
                            airDashTarget = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.525f));
                            spriteEffectsBody = SpriteEffects.None;
                            spriteEffectsArm = SpriteEffects.None;
                            headLookAt = new Vector2(1, 0);
                            headFrameY = 0;
                        }
                        else
                        {
                            airDashTarget = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.525f));
                            spriteEffectsBody = SpriteEffects.FlipHorizontally;
                            spriteEffectsArm = SpriteEffects.FlipHorizontally;
                            headLookAt = new Vector2(-1, 0);
                            headFrameY = 1;
                        }

                        MIRIZOAudioEngine.PlaySound("Robo-Bunny Quick Jump", Center, 1f, -99f, false);
                        // Tilts the launcher one degree from vertical toward the room's middle.
                        // Each grenade in phase 2 steps further the same way.
                        if (airDashTarget.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f))
                        {
                            armRotationRad = MathHelper.ToRadians(-1);
                        }
                        else
                        {
                            armRotationRad = MathHelper.ToRadians(1);
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        // Warning: shake and face the middle. Once the dash has landed, the first
                        // frame turns the bunny yellow and shows the warning particle and sound.
                        shakeTimer = 50;

                        if (Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f))
                        {
                            spriteEffectsBody = SpriteEffects.FlipHorizontally;
                        }
                        else
                        {
                            spriteEffectsBody = SpriteEffects.None;
                        }

                        if (!InAirDash)
                        {
                            if (attackTimer == 0)
                            {
                                ReflectType = storedReflectType;
                                makeParticle_ReflectWarning(Center + new Vector2(0, -18) * 4, 2.5f, ReflectType);

                                MIRIZOAudioEngine.PlaySound("Robo-Bunny Warn Bombs", Center, 1f, -99f, false);
                            }

                            attackTimer += elapsedTimeMilliseconds;
                            // Shake strength climbs with the warning's progress, clamped to 2 to
                            // 10. With a 900 ms warning, 450 ms gives 5. It rescales the random
                            // direction chosen earlier this frame.
                            shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * MathHelper.Clamp(attackTimer / MIRIZODifficultyEngine.GetValue(_grenadeWarningTime) * 10, 2, 10);
                            shakeTimer = 64;
                        }

                        // attackTimer grows only after landing, so the warning is timed from
                        // arrival, not from the start of the dash.
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_grenadeWarningTime))
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // Firing: a steady shake of length 4. One grenade leaves each time/count
                        // milliseconds.
                        shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * 4;
                        shakeTimer = 50;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadeTimeToShootAllNades) / MIRIZODifficultyEngine.GetValue(_grenadeNumberOfGrenades))
                        {
                            // With 4 grenades the step is 17 degrees. Starting at 1 degree, the
                            // shots go at 18, 35, 52 and 69 degrees from vertical.
                            int degreeIncrement = 70 / MIRIZODifficultyEngine.GetValue(_grenadeNumberOfGrenades);
                            if (Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f))
                            {
                                armRotationRad -= MathHelper.ToRadians(degreeIncrement);
                            }
                            else
                            {
                                armRotationRad += MathHelper.ToRadians(degreeIncrement);
                            }

                            // Launched from the muzzle at grenade speed along the arm's current
                            // angle.
                            E_RoboBunny_Grenade grenade = MIRIZOEntityEngine.MakeGenericEntity<E_RoboBunny_Grenade>(MuzzlePosition, Vector2.Transform(new Vector2(0, -MIRIZODifficultyEngine.GetValue(_grenadeSpeed)), Matrix.CreateRotationZ(armRotationRad)));
                            grenade.ReflectType = storedReflectType;

                            MIRIZOParticleEngine.GetInstance().MakeParticle(
                                MuzzlePosition,
                                Vector2.Zero,
                                0,
                                new Rectangle(0, 26, 26, 26),
                                null,
                                Color.White,
                                255,
                                0,
                                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                                0,
                                4,
                                1,
                                32,
                                8,
                                true);

                            MIRIZOAudioEngine.PlaySound("Robo-Bunny Shoot Bomb", Center, 1f, -99f, false);
                            attackTimer = 0;
                            shotCounter++;
                        }

                        // All grenades are out: flip the body and switch to the purple final shot.
                        if (shotCounter >= MIRIZODifficultyEngine.GetValue(_grenadeNumberOfGrenades))
                        {
                            if (spriteEffectsBody == SpriteEffects.FlipHorizontally)
                            {
                                spriteEffectsBody = SpriteEffects.None;
                            }
                            else
                            {
                                spriteEffectsBody = SpriteEffects.FlipHorizontally;
                            }

                            // True in the frame the last grenade fired, because that firing reset
                            // attackTimer. The bunny turns purple and retargets a player matching
                            // purple.
                            if (attackTimer == 0)
                            {
                                storedReflectType = ReflectType.Purple;
                                GetNewPlayerTarget_MatchingReflectType(storedReflectType);

                                ReflectType = storedReflectType;
                                makeParticle_ReflectWarning(Center + new Vector2(0, -18) * 4, 2.5f, ReflectType);

                                MIRIZOAudioEngine.PlaySound("Robo-Bunny Pink Bomb Warn", Center);
                            }

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        // Aim: the arm direction moves part way toward the player each frame, by
                        // TimeSpeed * 0.15. Slowed time slows the tracking.
                        Vector2 idealMuzzlePointing = MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);
                        Vector2 currentMuzzlePointing = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(armRotationRad));
                        armRotationRad = Vector2.Lerp(currentMuzzlePointing, idealMuzzlePointing, MIRIZOTimeEngine.TimeSpeed * 0.15f).Vector2ToRadians();

                        shakeTimer = 50;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadeFinalShotWarningTime))
                        {
                            // The final grenade takes the purple colour and the difficulty's extra
                            // updates.
                            E_RoboBunny_Grenade grenade = MIRIZOEntityEngine.MakeGenericEntity<E_RoboBunny_Grenade>(MuzzlePosition, Vector2.Transform(new Vector2(0, -MIRIZODifficultyEngine.GetValue(_grenadeSpeed)), Matrix.CreateRotationZ(armRotationRad)));
                            grenade.ReflectType = storedReflectType;
                            grenade.OverrideAttributes(0, MIRIZODifficultyEngine.GetValue(_grenadeFinalShotExtraUpdates));
                            
                            MIRIZOParticleEngine.GetInstance().MakeParticle(
                                MuzzlePosition,
                                Vector2.Zero,
                                0,
                                new Rectangle(0, 26, 26, 26),
                                null,
                                Color.White,
                                255,
                                0,
                                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                                0,
                                4,
                                1,
                                32,
                                8,
                                true);
                            
                            MIRIZOAudioEngine.PlaySound("Robo-Bunny Pink Bomb Shoot", Center);
                            // After the final shot the bunny cannot be reflected again.
                            ReflectType = ReflectType.Unreflectable;
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else
                    {
                        // Cooldown: velocity decays with a time-scaled lerp and snaps to zero
                        // below 0.5. The state ends only once the cooldown has passed and the
                        // bunny is fully still.
                        attackTimer += elapsedTimeMilliseconds;
                        velocity = Vector2.Lerp(Velocity, Vector2.Zero, MIRIZOTimeEngine.TimeSpeed * 0.075f);
                        if (Velocity.Length() <= 0.5f)
                        {
                            velocity = Vector2.Zero;
                        }
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadeCooldownTime) && Velocity == Vector2.Zero)
                        {
                            BossState = BunnyState.Idle;
                        }
                    }
                    break;
            }
            #region Update Hitboxes
            // Both hitboxes rotate with the body, which during a dash follows the velocity
            // direction.
            hitboxT.Teleport(Center + Vector2.Transform(new Vector2(0, -84), Matrix.CreateRotationZ(RotationBodyRad)));
            hitboxB.Teleport(Center + Vector2.Transform(new Vector2(0, 84), Matrix.CreateRotationZ(RotationBodyRad)));
            #endregion
            #region Fx
            // Runs after the state logic, so a dash started this frame moves at once.
            if (InAirDash)
            {
                UpdateAirDash(elapsedTimeMilliseconds);
            }
            #endregion

            base.Update(elapsedTimeMilliseconds);
        }
        #endregion

        #region Reflection Logic
        /// <summary>
        /// Only the bunny's own ReflectType is cleared here. storedReflectType, which colours later
        /// grenades, keeps its value.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // ***
            // I am unreflectable, but let's use this event for super important stuff
            // ***
            ReflectType = ReflectType.Unreflectable;
        }

        /// <summary>
        /// Handles a reflected grenade hitting the bunny: four burst particles 128 units out,
        /// percentage damage, camera shake, a large explosion sound and knockback along the
        /// grenade's path.
        /// </summary>
        public void WasHitByReflectedGrenade(Vector2 grenadeVelocity, ReflectType grenadeColour)
        {
            Vector2 particleDirection = Vector2.Zero;
            for (int x = 0; x < 4; x++)
            {
                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center + particleDirection * 128,
                    particleDirection * Game1.RandomNumber.Next(12, 20),
                    -1,
                    new Rectangle(0, 26, 26, 26),
                    null,
                    Color.White,
                    255,
                    0,
                    particleDirection.Vector2ToRadians(),
                    0,
                    5,
                    1,
                    32,
                    8,
                    true);
            }

            #region Damage
            // With MaxHealth 2000 this is 200 damage for a purple grenade, or 100 for a yellow
            // one.
            int bunnyDamage = (int)(MaxHealth * 0.1f);
            if (grenadeColour == ReflectType.Yellow)
            {
                bunnyDamage = (int)(MaxHealth * 0.05f);
            }

            // ***
            // Special damage system - damage 5% (yellow) or 10% (purple) of bunny health
            // ***
            TakeReflectedDamage(bunnyDamage, true);
            #endregion
            #region FX
            GameState_Playing.Camera.Shake(80, 0.95f);
            MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Center);
            #endregion
            #region Knockback
            // Speed 2 along the grenade's direction. The Grenade state's velocity decay bleeds it
            // off.
            velocity = MIRIZOUtility.SafeNormalize(grenadeVelocity) * 2;
            #endregion
        }
        #endregion

        #region Damage
        /// <summary>
        /// Plays the hit sound and throws two spark particles 96 to 160 units out, then hands the
        /// damage to the base class.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Robo-Bunny Get Hit", Center, 1f, -99f, false);
            

            for (int x = 0; x < 2; x++)
            {
                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    Center + particleDirection * Game1.RandomNumber.Next(3 * 32, 5 * 32),
                    particleDirection * Game1.RandomNumber.Next(10, 20),
                    0,
                    new Rectangle(234, 0, 6, 17),
                    new Vector2(2, 2),
                    Color.White,
                    255,
                    0,
                    particleDirection.Vector2ToRadians(),
                    0,
                    4,
                    1,
                    Game1.RandomNumber.Next(20, 40),
                    3,
                    true);
            }

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        #endregion

        #region Death
        /// <summary>
        /// Silences the loop, clears enemy bullets and fires the giant burst only when the player
        /// made the kill. It removes every active grenade, shuttle debris and shuttle, then spawns
        /// the outro with the room bounds before the base death.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_malfunction.Volume = 0;
            MIRIZOAudioEngine.PlaySound("Robo-Bunny Death Pink Screen");

            // Dismiss all enemy bullets
            Boss.DismissEnemyBullets();

            // One last super boss bullet
            if (killedByPlayer)
            {
                fireDeathBullets(DeathBulletStyle.GiantBurst);
            }

            // Kill all grenades and other debris
            foreach (E_RoboBunny_Grenade nade in MIRIZOEntityEngine.FindAllActive<E_RoboBunny_Grenade>())
            {
                nade.KillMe();
            }
            foreach (E_RoboBunny_ShuttleDebris debris in MIRIZOEntityEngine.FindAllActive<E_RoboBunny_ShuttleDebris>())
            {
                debris.KillMe();
            }

            foreach (B_RoboBunny_Shuttle shuttle in MIRIZOEntityEngine.FindAllActive<B_RoboBunny_Shuttle>())
            {
                shuttle.KillMe();
            }

            B_RoboBunny_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_RoboBunny_Outro>(Center, Vector2.Zero);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            base.die(killedByPlayer);
        }
        #endregion

        #region Air Dash
        /// <summary>
        /// Derived only from airDashTarget, so a target exactly at Vector2.Zero could never count
        /// as a dash.
        /// </summary>
        private bool InAirDash
        {
            get
            {
                if (airDashTarget != Vector2.Zero)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Chooses a dash target in the half of the room away from the bunny: 5 to 35% across when
        /// it is right of centre, otherwise 65 to 95%. Normal dashes go 15 to 50% down the room;
        /// the final dash of a volley goes 35 to 65%.
        /// </summary>
        private void getNewAirDashTarget(bool finalAirDash)
        {
            MIRIZOAudioEngine.PlaySound("Robo-Bunny Quick Jump", Center, 1f, -99f, false);
            // Starting at Center makes the distance 0, which forces at least one pick.
            airDashTarget = Center;
            int tries = 0;

            // Retries until the target is at least 320 units from the bunny and 640 from the
            // player, up to 20 picks. After that the last pick is kept even if it fails.
            while (((Center - airDashTarget).Length() < 10 * 32 || (airDashTarget - PlayerTarget.Center).Length() < 20 * 32) && tries < 20)
            {
                int xMin = 0;
                int xMax = 0;
                if (Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.5f))
                {
                    xMin = (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.05f);
                    xMax = (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.35f);
                }
                else
                {
                    xMin = (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.65f);
                    xMax = (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.95f);
                }
                airDashTarget.X = Game1.RandomNumber.Next(xMin, xMax);

                if (finalAirDash)
                {
                    airDashTarget.Y = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.35f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f));
                }
                else
                {
                    airDashTarget.Y = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.15f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f));
                }

                tries++;
            }
        }

        /// <summary>
        /// Each frame sets Velocity straight at the target at dash speed and flips the body to
        /// match. It arrives once the target is within one frame's travel.
        /// </summary>
        private void UpdateAirDash(float elapsedTimeMilliseconds)
        {
            if (airDashTarget == Vector2.Zero)
            {
                return;
            }

            Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, airDashTarget) * MIRIZODifficultyEngine.GetValue(_airDashSpeed);
            if (Velocity.X > 0)
            {
                spriteEffectsBody = SpriteEffects.None;
            }
            else
            {
                spriteEffectsBody = SpriteEffects.FlipHorizontally;
            }

            // At TimeSpeed 0.9 or more the dash gets extra updates, ignores collisions and parks
            // the hitboxes away. When time is slowed it runs at one update with hitboxes in place,
            // and Draw shows the dash sprite.
            if (MIRIZOTimeEngine.TimeSpeed >= 0.9f)
            {
                hitboxT.Teleport(new Vector2(-999));
                hitboxB.Teleport(new Vector2(-999));
                extraUpdates = MIRIZODifficultyEngine.GetValue(_airDashExtraUpdates);
                ignoreAllCollisions = true;
            }
            else
            {
                extraUpdates = 0;
                ignoreAllCollisions = false;
            }
            

            // One frame's travel is speed * (extraUpdates + 1). At speed 20 with 9 extra updates,
            // arrival triggers within 200 units.
            if ((Center - airDashTarget).Length() <= MIRIZODifficultyEngine.GetValue(_airDashSpeed) * (extraUpdates + 1))
            {
                // Snaps onto the target, then plays a cyan ring and a flash pointing back along
                // the path. Clearing airDashTarget ends the dash.
                center = airDashTarget;
                ignoreAllCollisions = false;

                fxTimer = 0;
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(156, 52, 52, 52), null, new Color(54, 255, 224), Byte.MaxValue, 24, 0, 0, 4, 1.1f, 1, 0, false);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(340, 150, 66, 75), new Vector2(34, 45), Color.White, 192, 24, (-Velocity).Vector2ToRadians(), 0, 5, 1.05f, 1, 0, false);

                airDashTarget = Vector2.Zero;
                Velocity = Vector2.Zero;
            }
            else
            {
                // Scaled by the update count so trail particles stay spaced by distance, not by
                // frame.
                fxTimer += elapsedTimeMilliseconds * (extraUpdates + 1);
                if (fxTimer >= 31)
                {
                    fxTimer = 0;
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center - MIRIZOUtility.SafeNormalize(Velocity) * 64, Vector2.Zero, 0, new Rectangle(406, 106, 40, 53), null, Color.White, 160, 24, Velocity.Vector2ToRadians(), 0, 4.5f, 1.1f, 40, 1, false);
                }
            }
        }
        #endregion

        #region Graphics Helpers
        /// <summary>
        /// Point the head is drawn at, above Center.
        /// </summary>
        private Vector2 HeadPosition
        {
            get
            {
                return Center + Vector2.Transform(new Vector2(4, -84), Matrix.CreateRotationZ(MathHelper.ToRadians(RotationBodyRad)));
            }
        }

        /// <summary>
        /// Shoulder point where the arm is drawn. It mirrors with the body flip and turns with the
        /// body rotation.
        /// </summary>
        private Vector2 ArmPivotPosition
        {
            get
            {
                if (spriteEffectsBody == SpriteEffects.None)
                {
                    return Center + Vector2.Transform(new Vector2(-16, -20), Matrix.CreateRotationZ(RotationBodyRad));
                }
                else
                {
                    return Center + Vector2.Transform(new Vector2(16, -20), Matrix.CreateRotationZ(RotationBodyRad));
                }
            }
        }

        /// <summary>
        /// Muzzle tip, 128 units along the arm's rotated up axis from the shoulder, and offset 24
        /// to the side by the arm flip. Bullets, grenades and flashes start here.
        /// </summary>
        private Vector2 MuzzlePosition
        {
            get
            {
                if (spriteEffectsArm == SpriteEffects.None)
                {
                    return ArmPivotPosition + Vector2.Transform(new Vector2(-24, -128), Matrix.CreateRotationZ(armRotationRad));
                }
                else
                {
                    return ArmPivotPosition + Vector2.Transform(new Vector2(24, -128), Matrix.CreateRotationZ(armRotationRad));
                }
            }
        }

        /// <summary>
        /// The body tilts along the velocity only during a dash; otherwise it stays upright.
        /// </summary>
        private float RotationBodyRad
        {
            get
            {
                if (InAirDash)
                {
                    // Same angle the trail and hitbox code use for the dash direction.
                    return Velocity.Vector2ToRadians();
                }
                return 0f;
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// During a dash the bunny draws only when time is slowed, as the ship sprite. In
        /// Malfunction it uses the large 108x108 frames. Otherwise it draws the body with a
        /// reflect-colour overlay, and adds head and arm only while headLookAt is non-zero. All
        /// sprites are drawn at scale 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Draw Ship
            if (InAirDash)
            {
                if (MIRIZOTimeEngine.TimeSpeed < 0.9f)
                {
                    spriteBatch.Draw(spriteSheet, Center + FlinchVector, new Rectangle(288, 0, 48, 84), Color.White, RotationBodyRad, new Vector2(24, 42), 4, spriteEffectsBody, 0);
                }
            }
            else if (BossState == BunnyState.Malfunction)
            {
                spriteBatch.Draw(spriteSheet, Center + FlinchVector + shakeOffset, new Rectangle(animFrameX * 108, 84, 108, 108), Color.White, 0, new Vector2(54, 54), 4, spriteEffectsBody, 0);
            }
            else
            {
                #region Robo-Bunny Body
                spriteBatch.Draw(spriteSheet, Center + FlinchVector + shakeOffset, new Rectangle(animFrameX * 48, 0, 48, 84), Color.White, 0, new Vector2(24, 42), 4, spriteEffectsBody, 0);
                // The overlay column is chosen from the reflect colour (150 wide each) and the
                // frame above 3 (50 wide each), tinted with ReflectColour.
                spriteBatch.Draw(spriteSheet, Center + FlinchVector + shakeOffset, new Rectangle(ReflectTextureOffset * 150 + (animFrameX - 3) * 50, 320, 50, 84), ReflectColour, 0, new Vector2(25, 42), 4, spriteEffectsBody, 0);

                // Idle clears headLookAt during pauses and dashes, which hides the head and arm
                // then.
                if (headLookAt != Vector2.Zero)
                {
                    spriteBatch.Draw(spriteSheet, HeadPosition + FlinchVector + shakeOffset, new Rectangle(40 * 11 + 24, headFrameY * 40, 40, 40), Color.White, headLookAt.Vector2ToRadians(), new Vector2(20, 20), 4, SpriteEffects.None, 0);
                    spriteBatch.Draw(spriteSheet, HeadPosition + FlinchVector + shakeOffset, new Rectangle(40 * 10 + 32 + ReflectTextureOffset * 40, 318 + headFrameY * 40, 40, 40), ReflectColour, headLookAt.Vector2ToRadians(), new Vector2(20, 20), 4, SpriteEffects.None, 0);

                    // Pistol arm in Idle. The launcher arm has a second reflect-coloured layer on
                    // top.
                    if (usingPistols)
                    {
                        spriteBatch.Draw(spriteSheet, ArmPivotPosition + FlinchVector + shakeOffset, new Rectangle(388, 192, 36, 42), Color.White, armRotationRad, new Vector2(18, 36), 4, spriteEffectsArm, 0);
                    }
                    else
                    {
                        spriteBatch.Draw(spriteSheet, ArmPivotPosition + FlinchVector + shakeOffset, new Rectangle(256, 192, 44, 46), Color.White, armRotationRad, new Vector2(22, 36), 4, spriteEffectsArm, 0);
                        spriteBatch.Draw(spriteSheet, ArmPivotPosition + FlinchVector + shakeOffset, new Rectangle(300, 318 + ReflectTextureOffset * 46, 44, 46), ReflectColour, armRotationRad, new Vector2(22, 36), 4, spriteEffectsArm, 0);
                    }
                }
                #endregion
            }
            #endregion

            base.Draw(spriteBatch);

            #region Draw Hitboxes (cheat)
            // Shows both hitboxes when the hitbox cheat is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hitboxT.Draw(spriteBatch);
                hitboxB.Draw(spriteBatch);
            }
            #endregion
        }
        #endregion
    }
}
