/*
 * Runs a walking boss as a frame-by-frame state machine. Idle walks between spots and fires
 * volleys, then hands off to BigShot, TakeOff, Rush or Hover, and a perfect reflect during a rush
 * switches to Reflected. Most tunables are four-entry arrays looked up per difficulty.
 * attackPhase, attackTimer, shotTimer and shotCounter hold each state's progress, and the
 * BossState setter clears the first two whenever the state changes. Body, leg, cannon and hitbox
 * positions are all derived each frame from Center and the facing flag, so movement only needs to
 * change center, velocity and the pose vectors. Draw layers sprite-sheet pieces at those same
 * positions, and die hands the last pose to a B_BlastJumper_Outro entity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Builds on Boss for center, velocity, onGround, ReflectType, the BossRoom_* bounds,
    /// PlayerTarget and the update and draw hooks. Initialize is the only place that creates the
    /// six hitboxes and the looping cue. Update, Activate, Deactivate and die all call into those
    /// objects, so Initialize has to run before any of them.
    /// </summary>
    public class B_BlastJumper : Boss
    {
        /// <summary>
        /// Every Draw call samples this one texture, and it is only assigned in loadContent, so
        /// drawing depends on content having been loaded first.
        /// </summary>
        Texture2D spriteSheet;

        /// <summary>
        /// One entry per difficulty level, read through MIRIZODifficultyEngine.GetValue. Times
        /// are in milliseconds and speeds per update.
        /// </summary>
        int[]
            _health = new int[] { 2750, 3000, 3250, 3600 },
            _damage = new int[] { 10, 10, 10, 10 },
            _walkSpeed = new int[] { 12, 13, 14, 16 },
            _idleWarmupTime = new int[] { 600, 500, 350, 125 },
            _idleChanceOfFirstVolleyReflectable = new int[] { 90, 75, 50, 50 },
            _idleNumberOfVolleys = new int[] { 3, 3, 3, 3 },
            _idleBulletsPerVolley = new int[] { 2, 3, 4, 5 },
            _idleTimeBetweenVolleys = new int[] { 650, 600, 500, 300 },
            _idleTimeBetweenBullets = new int[] { 150, 150, 115, 100 },
            _idleCooldownTime = new int[] { 500, 400, 300, 150 },
            _idleShotSpeed = new int[] { 14, 16, 18, 22 };
        /// <summary>
        /// When the entry is true, each Idle volley bullet gets a random speed from just below
        /// _idleShotSpeed and an aim tilted by a random multiple of 4 degrees. The volley branch of
        /// the Idle state applies both.
        /// </summary>
        bool[]
            _idleShotVariance = new bool[] { false, false, true, true };
        /// <summary>
        /// Percent chance, checked once at the end of Idle's cooldown, of moving to BigShot.
        /// Otherwise one of TakeOff, Rush or Hover is drawn through GetRandomBossState.
        /// </summary>
        int[]
            _idlePercentChanceOfBigShot = new int[] { 60, 60, 60, 60 };
        /// <summary>
        /// Turns on firing while the boss is still walking in Idle phase 1. The first two entries
        /// are false. Their cooldown bounds below are still rolled into shotTimer, but the walking
        /// branch then zeroes shotTimer, so those bounds never time a shot.
        /// </summary>
        bool[]
            _idleShootsFromOffScreen = new bool[] { false, false, true, true };
        /// <summary>
        /// Bounds for Random.Next, which includes the minimum and excludes the maximum. For the
        /// third entry the wait is 400 to 899 ms. A random sign is then applied, and the sign
        /// selects which cannon glows and fires.
        /// </summary>
        int[]
            _idleOffscreenShotCooldownMin = new int[] { 9999, 9999, 400, 200 },
            _idleOffscreenShotCooldownMax = new int[] { 99999, 99999, 900, 600 };
        /// <summary>
        /// BigShot tuning: the wait after the body cannon is fully extended, the speed value passed
        /// to FireBullet for the Ball256 shot, and the pause before the cannon cover starts
        /// closing.
        /// </summary>
        int[]
            _bigShotWarmupTime = new int[] { 700, 600, 400, 150 },
            _bigShotOneThirdSpeed = new int[] { 15, 17, 21, 27 },
            _bigShotCooldownTime = new int[] { 700, 500, 400, 200 };
        /// <summary>
        /// TakeOff tuning. The rain cooldown is the ceiling the shot timer counts up to. Because
        /// the timer restarts at a random value below half that ceiling, gaps range from half the
        /// ceiling to the full ceiling. Rain duration is written in hundreds of ms, so the first
        /// entry is 2500 ms of rain. The warn time is how long the landing reticle shows before the
        /// drop.
        /// </summary>
        int[]
            _takeOffWarmupTime = new int[] { 600, 450, 300, 150 },
            _takeOffShotRainMaxCooldown = new int[] { 160, 128, 70, 60 },
            _takeOffShotSpeedMin = new int[] { 6, 7, 8, 10 },
            _takeOffShotSpeedMax = new int[] { 14, 16, 18, 21 },
            _takeOffRainDuration = new int[] { 25 * 100, 15 * 100, 14 * 100, 16 * 100 },
            _takeOffWarnBeforeLand = new int[] { 1000, 900, 750, 400 };
        /// <summary>
        /// The first entry is false, so at that difficulty the bullet rain stops while the landing
        /// reticle is shown.
        /// </summary>
        bool[]
            _takeOffShootDuringWarning = new bool[] { false, true, true, true };
        /// <summary>
        /// Rush tuning. The shot cooldown is both the floor the wind-up fire rate eases toward and
        /// the shot interval during the charge. The half speed is the charge's starting horizontal
        /// velocity, and each shot fired while charging adds 1.5 to it. The cooldown is the
        /// off-screen wait before returning to Idle.
        /// </summary>
        int[]
            _rushWarmupTime = new int[] { 900, 800, 600, 400 },
            _rushShotCooldownTime = new int[] { 80, 60, 40, 32 },
            _rushHalfSpeed = new int[] { 10, 12, 16, 22 },
            _rushShotSpeedMin = new int[] { 4, 5, 6, 6 },
            _rushShotSpeedMax = new int[] { 14, 16, 18, 18 },
            _rushCooldownTime = new int[] { 1250, 1100, 1000, 800 };
        /// <summary>
        /// Hover tuning. The colour switch count sets how many shots of one colour are fired before
        /// the colour flips; shotCounter runs up to twice this value and then wraps. The horizontal
        /// speed caps velocity.X during the sideways pass.
        /// </summary>
        int[]
            _hoverWarmupTime = new int[] { 400, 300, 200, 100 },
            _hoverShotSpeed = new int[] { 15, 17, 20, 21 },
            _hoverShotCooldown = new int[] { 64, 56, 48, 40 },
            _hoverSwitchColorAfterThisManyShots = new int[] { 12, 12, 10, 8 },
            _hoverHorizontalMoveSpeed = new int[] { 20, 22, 24, 24 },
            _hoverCooldownTime = new int[] { 800, 700, 600, 500 };

        /// <summary>
        /// History for GetRandomBossState. Slot 0 holds the most recently picked state and slot 1
        /// the one before it. Both start at 0, which is Idle, so the first pick never matches.
        /// </summary>
        int[] pastBossStates = new int[2];
        /// <summary>
        /// Rays cast straight down from each leg hitbox at the end of Update to find the floor
        /// height under each foot.
        /// </summary>
        MIRIZORay rayL = new MIRIZORay(), rayR = new MIRIZORay();
        /// <summary>
        /// A position of -9999 keeps the landing reticle far outside any view. Only TakeOff moves
        /// it into the room, and several branches send it back to -9999.
        /// </summary>
        Vector2 reticlePosition = new Vector2(-9999);
        /// <summary>
        /// Alpha is reset to 0 when the reticle is placed. Update raises it by 20 per frame,
        /// clamped to 0..255, so the reticle fades in.
        /// </summary>
        int reticleAlpha = 255;
        /// <summary>
        /// Scale is reset to 12 when the reticle is placed. Update lowers it toward a floor of 4,
        /// so the reticle appears to shrink onto the landing spot.
        /// </summary>
        float reticleScale = 4.00f;

        /// <summary>
        /// Sets size, stats and collision flags. Health and damage come from the difficulty arrays,
        /// and Initialize recomputes both, so a change in difficulty modifiers between construction
        /// and Initialize takes effect.
        /// </summary>
        public B_BlastJumper() : base()
        {
            Width = 96;
            Height = 96;
            weight = 2.5f;
            // Health is the array entry scaled by the boss health modifier and truncated. For
            // example, 3000 with a modifier of 1.5 gives 4500.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 40 * 1;

            // Entity and tile collision are both off. The floor is found by the leg rays at the
            // end of Update, which also set onGround.
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
            pointWorth = PointWorth_Boss;
        }
        /// <summary>
        /// Loads the sprite sheet before the base class loads its own content, so spriteSheet is
        /// ready for Draw.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/1_blastJumper");

            base.loadContent();
        }

        /// <summary>
        /// The numeric order matters. GetRandomBossState casts random ints in 2..4, which select
        /// TakeOff, Rush and Hover. 0 is Idle, which doubles as the initial history value and as
        /// StaleBossState's "nothing stale" answer. Reordering these names would change which
        /// attacks can be drawn.
        /// </summary>
        private enum BlastJumperState
        {
            Idle, BigShot, TakeOff, Rush, Hover, Reflected
        }
        BlastJumperState bossState;
        /// <summary>
        /// Every state change passes through this setter, so each state's phase 0 starts with
        /// attackTimer and attackPhase at zero. Assigning the state it is already in leaves both
        /// counters untouched, which is why Initialize sets them explicitly after assigning Idle.
        /// </summary>
        private BlastJumperState BossState
        {
            get => bossState;
            set
            {
                // Only a real change resets the counters. Several phase-0 branches depend on
                // attackTimer starting at 0 so that their "play sound once" check fires on the
                // first frame.
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }
        /// <summary>
        /// Returns a state's number only when the last two picks were the same state; otherwise it
        /// returns 0. For example, history {3, 3} gives 3, and {3, 2} gives 0.
        /// </summary>
        int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                    return pastBossStates[0];

                return 0;
            }
        }
        /// <summary>
        /// The most recent pick from the history, cast back to the enum.
        /// </summary>
        BlastJumperState LastBossState => (BlastJumperState)pastBossStates[0];
        /// <summary>
        /// Picks a random state in minState..maxState inclusive, since maxState + 1 is
        /// Random.Next's exclusive bound, and records the result in the two-slot history. With
        /// allowRepeats the only state refused is one picked twice in a row. Without it, any pick
        /// equal to the last one is rerolled.
        /// </summary>
        BlastJumperState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            BlastJumperState returnState = LastBossState;
            if (allowRepeats)
            {
                // When the last two picks differ, StaleBossState is 0. That lies outside 2..4, so
                // the first roll is accepted.
                returnState = (BlastJumperState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)returnState == StaleBossState) // To prevent repeating an attack twice.
                    returnState = (BlastJumperState)Game1.RandomNumber.Next(minState, maxState + 1);
            }
            else
            {
                // Rerolls while the result equals the last pick, for at most 32 tries. For
                // example, if the last pick was Rush (3), the loop repeats until it rolls TakeOff
                // (2) or Hover (4); if all 32 rolls land on 3, the repeat is accepted. The loop
                // starts from LastBossState, so it always rolls at least once.
                for (int immediateRepeatBreak = 32; returnState == LastBossState && immediateRepeatBreak > 0; immediateRepeatBreak--)
                    returnState = (BlastJumperState)Game1.RandomNumber.Next(minState, maxState + 1);
            }

            // Shifts the history before storing the new pick, so slot 1 always holds the previous
            // slot 0.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)returnState;
            return returnState;
        }

        /// <summary>
        /// Called with the arena bounds. It faces the boss toward the room, resets the pose, sets
        /// the walk target to the boss's own X, and in challenge or endless mode checks for a solid
        /// tile over the arena.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            // Faces right only when the boss starts more than four tiles left of the room's center
            // X; otherwise it faces left.
            if (center.X < BossRoom_CenterX - 4 * Game1.TileSize)
                isFacingRight = true;
            else
                isFacingRight = false;

            bodyPosition = bodyPosition_Default;
            legBG_Position = legBG_Position_Default;
            legFG_Position = legFG_Position_Default;

            // Using the current X as the target means the first walk has no distance to cover
            // until Idle picks a real target.
            targetPositionX = Center.X;

            // Only challenge and endless modes check for a roof. The flag set here lets the
            // TakeOff bullet rain start below the room top instead of at the camera top.
            if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
            {
                // Converts the room's center X and top Y from world units to tile indices in the
                // collision grid.
                int segmentX = BossRoom_CenterX / Game1.TileSize;
                int segmentY = BossRoom_MinY / Game1.TileSize;
                // Checks up to five rows, walking upward from the row containing the room's top
                // edge.
                for (int row = segmentY; row > segmentY - 5; row--)
                {
                    // A negative row or column ends the scan. Rows or columns past the grid's size
                    // are skipped rather than indexed, which avoids an out-of-range access.
                    if (row < 0 || segmentX < 0)
                        break;
                    if (row >= GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0))
                        continue;
                    if (segmentX >= GameState_Playing.CurrentLevel.Grid_Collision.GetLength(1))
                        continue;

                    // A cell value of 1 counts as solid. The first one found marks the roof as
                    // closed and stops the scan.
                    if (GameState_Playing.CurrentLevel.Grid_Collision[row, segmentX] == 1)
                    {
                        bossArenaClosedRoof = true;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Six separate hitboxes. Update teleports each to a pose-derived position every frame.
        /// Only the nose and body cannon boxes have their ReflectType changed by the attacks.
        /// </summary>
        EnemyHitbox
            hb_nose,
            hb_body,
            hb_frontCannon,
            hb_legBG,
            hb_legFG,
            hb_bodyCannon;
        /// <summary>
        /// Deactivates each hitbox before the base class, so the extra collision parts go quiet
        /// along with the boss itself.
        /// </summary>
        public override void Deactivate()
        {
            hb_nose.Deactivate();
            hb_body.Deactivate();
            hb_frontCannon.Deactivate();
            hb_legBG.Deactivate();
            hb_legFG.Deactivate();
            hb_bodyCannon.Deactivate();

            base.Deactivate();
        }
        /// <summary>
        /// Mirrors Deactivate, turning all six hitboxes back on before the base class activates.
        /// </summary>
        public override void Activate()
        {
            hb_nose.Activate();
            hb_body.Activate();
            hb_frontCannon.Activate();
            hb_legBG.Activate();
            hb_legFG.Activate();
            hb_bodyCannon.Activate();

            base.Activate();
        }

        /// <summary>
        /// A looping sound used by the Rush and Reflected states. It is created in Initialize, and
        /// its volume and pan are driven each frame in Update.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_chargeNoise;
        /// <summary>
        /// Pans the charge loop by the boss's X within the room. The value is 1 - (x - minX) /
        /// (width / 2), clamped to -1..1 and then negated. At the left wall this gives -1, at the
        /// room center 0, and at the right wall +1. Positions past the walls stay at the clamped
        /// extreme.
        /// </summary>
        void updateLoopingCuePan()
        {
            loopingCue_chargeNoise.LeftToRightPan = Microsoft.Xna.Framework.MathHelper.Clamp(1.00f - (center.X - BossRoom_MinX) / (BossRoom_Width / 2), -1.00f, 1.00f) * -1.00f;
        }

        /// <summary>
        /// Resets the boss for a fight. It recomputes stats, clears roof and reticle state, creates
        /// fresh hitboxes and the charge cue, and puts every pose and timer back to its start.
        /// </summary>
        public override void Initialize()
        {
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            // The body cannon starts Unreflectable. Only the BigShot attack gives it a colour, and
            // that attack puts it back after firing.
            bodyCannonColour = ReflectType.Unreflectable;

            bossArenaClosedRoof = false;

            // Puts the reticle back off-screen at full alpha and minimum scale, so nothing shows
            // until TakeOff places it.
            reticlePosition = new Vector2(-9999);
            reticleAnimFrameX = 0; reticleAnimTimer = 0;
            reticleAlpha = 255;
            reticleScale = 4.00f;

            // Hitbox sizes are given in world units; the `* 1` factors leave the values unchanged.
            hb_nose = MIRIZOEntityEngine.Make_EnemyHitbox(200, 200, this);
            hb_body = MIRIZOEntityEngine.Make_EnemyHitbox(288 * 1, 288 * 1, this);
            hb_frontCannon = MIRIZOEntityEngine.Make_EnemyHitbox(200, 200, this);
            hb_legBG = MIRIZOEntityEngine.Make_EnemyHitbox(160 * 1, 160 * 1, this);
            hb_legFG = MIRIZOEntityEngine.Make_EnemyHitbox(160 * 1, 160 * 1, this);
            hb_bodyCannon = MIRIZOEntityEngine.Make_EnemyHitbox(64 * 1, 64 * 1, this);

            // The cue is created per Initialize. Its volume is set to 0 by Idle phase 0 and by
            // die, and raised only by Rush and Reflected.
            loopingCue_chargeNoise = MIRIZOAudioEngine.CreateLoopingCue("Blast Jumper Charge Loop");

            base.Initialize();
            // Weight is assigned after base.Initialize, so 2.5 is the value left in place whatever
            // the base sets. Update also restores it every frame.
            weight = 2.5f;

            // The boss and its nose and body cannon hitboxes start Unreflectable. Rush and BigShot
            // later give them a colour for one attack.
            ReflectType = ReflectType.Unreflectable;
            hb_nose.ReflectType = ReflectType.Unreflectable;
            hb_bodyCannon.ReflectType = ReflectType.Unreflectable;

            // The setter may not reset the counters if the state was already Idle, so they are set
            // here directly.
            BossState = BlastJumperState.Idle;
            attackPhase = 0;
            // Starting at -250 makes Idle phase 0 wait 250 ms before picking its first target,
            // since that phase only advances once the timer reaches 0.
            attackTimer = -250;
            shotCounter = 0;
            shotTimer = 0;
            shutterAnimFrameX = 0;

            bodyPosition = bodyPosition_Default;
            legBG_Position = legBG_Position_Default;
            legFG_Position = legFG_Position_Default;

            // Both cannons start pointing along -X. The Idle state then eases them toward the
            // player.
            cannonFront_aimVector = new Vector2(-1, 0);
            cannonBack_aimVector = new Vector2(-1, 0);

            cannonF_isGlowing = false;
            cannonB_isGlowing = false;
            cannonF_reflectAlpha = 0;
            cannonB_reflectAlpha = 0;
        }

        /// <summary>
        /// The walk returns "arrived" when the boss is within this many units of the target. This
        /// happens at the start of a front-foot step.
        /// </summary>
        const int STOP_WITHIN_UNITS_OF_TARGET = 40;
        /// <summary>
        /// The most a lifted foot rises in one frame, before TimeSpeed scaling.
        /// </summary>
        const int FOOT_RAISE_SPEED = 9;
        /// <summary>
        /// How long, in ms, a raised foot is held in the air before it slams down.
        /// </summary>
        const int PRE_SLAM_PAUSE_TIME = 70;
        /// <summary>
        /// How long, in ms, the boss rests after a footstep or after the TakeOff landing.
        /// </summary>
        const int POST_SLAM_PAUSE_TIME = 200;

        /// <summary>
        /// The preferred walking band keeps the boss 320 units in from each side wall.
        /// </summary>
        int MIN_PREFERRED_X => BossRoom_MinX + 320;
        int MAX_PREFERRED_X => BossRoom_MaxX - 320;
        /// <summary>
        /// Runs one frame. The switch on BossState advances the current attack. Then the base
        /// update, cannon glow fading, the floor check against the leg rays, cannon frame choice,
        /// reticle animation and hitbox placement run in that order, for every state.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Default weight and extra-update count for this frame. TakeOff, Rush, Hover and
            // Reflected override them inside their phases, and the override only lasts for the
            // frame it is set in.
            weight = 2.5f;
            extraUpdates = 0;

            switch (BossState)
            {
                case BlastJumperState.Idle:
                    {
                        // Idle keeps the body cannon shutter closed and forces every reflectable
                        // part back to Unreflectable on each frame.
                        shutterAnimFrameX = 0;
                        ReflectType = ReflectType.Unreflectable;
                        hb_nose.ReflectType = ReflectType.Unreflectable;
                        hb_bodyCannon.ReflectType = ReflectType.Unreflectable;

                        // Each cannon eases 10% of the way toward the player per frame, scaled by
                        // TimeSpeed. The aim therefore lags behind a moving player instead of
                        // snapping.
                        cannonFront_aimVector = Vector2.Lerp(cannonFront_aimVector, MIRIZOUtility.NormalizedVectorFacingTarget(cannonFront_CannonPosition, PlayerTarget.Center), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        cannonBack_aimVector = Vector2.Lerp(cannonBack_aimVector, MIRIZOUtility.NormalizedVectorFacingTarget(cannonBack_CannonPosition, PlayerTarget.Center), 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        // Also silences the charge loop, hides the reticle, and pulls the boss
                        // back into the room if an attack left it parked off-screen.
                        if (attackPhase == 0) // Pick a target position and wait.
                        {
                            loopingCue_chargeNoise.Volume = 0;

                            reticlePosition = new Vector2(-9999);
                            // Rush, Hover and Reflected park the boss at Y -9999 and far to one
                            // side. Any position more than 425 units past a wall, or above or
                            // below the room, drops the boss onto the floor height (bottom edge of
                            // the room minus half its height).
                            if (this.center.X < BossRoom_MinX - 425 || this.center.X > BossRoom_MaxX + 425 || this.center.Y > BossRoom_MaxY || this.center.Y < BossRoom_MinY)
                                center.Y = BossRoom_MaxY - Height / 2;

                            // Then pulls X to within 450 units of the walls. A boss parked 6400
                            // units out therefore re-enters from just off-screen and walks in.
                            center.X = Microsoft.Xna.Framework.MathHelper.Clamp(this.center.X, BossRoom_MinX - 450, BossRoom_MaxX + 450);

                            bodyPosition = bodyPosition_Default;
                            legBG_Position = legBG_Position_Default;
                            legFG_Position = legFG_Position_Default;

                            // The walk target is the current X clamped into the preferred band. If
                            // the boss is outside the band, it turns to face into the room.
                            targetPositionX = Microsoft.Xna.Framework.MathHelper.Clamp(Center.X, MIN_PREFERRED_X, MAX_PREFERRED_X);
                            if (Center.X < MIN_PREFERRED_X)
                                isFacingRight = true;
                            if (Center.X > MAX_PREFERRED_X)
                                isFacingRight = false;

                            // The step below only runs once the timer reaches 0. That is on the
                            // first frame after a state change, or after 250 ms following
                            // Initialize.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 0)
                            {
                                // Seeds the off-screen shot timer for the walk. Its random sign
                                // decides which cannon will glow and fire first: negative means
                                // the back cannon, positive the front.
                                shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleOffscreenShotCooldownMin), MIRIZODifficultyEngine.GetValue(_idleOffscreenShotCooldownMax));
                                if (MIRIZOUtility.GetRandomBool())
                                    shotTimer *= -1;

                                // In Idle, shotCounter counts the bullets left in the current
                                // volley.
                                shotCounter = MIRIZODifficultyEngine.GetValue(_idleBulletsPerVolley);

                                // Chooses the front cannon, which fires Purple bullets, for the
                                // first volley with the listed percent chance; otherwise the back
                                // cannon, which fires Yellow, starts.
                                fireFromFGCannon = MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_idleChanceOfFirstVolleyReflectable));

                                GetNewPlayerTarget();

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1) // Walk to the target position.
                        {
                            // The walk helper returns true only once the boss has arrived. The
                            // warmup timer therefore only runs while the boss stands at the
                            // target.
                            if (behaviour_WalkToPosition(targetPositionX, elapsedTimeMilliseconds))
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWarmupTime))
                                {
                                    // The first volley waits a full between-volleys gap after the
                                    // warmup.
                                    shotTimer = MIRIZODifficultyEngine.GetValue(_idleTimeBetweenVolleys);

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                // While walking, the warmup timer is held at 0, so the warmup
                                // measures uninterrupted standing time.
                                MIRIZOStyleEngine.Persist();
                                attackTimer = 0;

                                // The sign of shotTimer picks the cannon. The timer counts toward
                                // 0 from either side and is pinned at exactly 0 when it gets
                                // there, which triggers the shot on the same frame.
                                if (MIRIZODifficultyEngine.GetValue(_idleShootsFromOffScreen))
                                {
                                    // The glow flags are cleared after every frame by
                                    // updateCannonReflectOverlays. When the timer hits 0, only the
                                    // flag set on this frame is true, so the branch taken here
                                    // also selects the cannon that fires below.
                                    if (shotTimer < 0)
                                    {
                                        cannonB_isGlowing = true;

                                        shotTimer += elapsedTimeMilliseconds;
                                        if (shotTimer >= 0)
                                            shotTimer = 0;
                                    }
                                    else if (shotTimer > 0)
                                    {
                                        cannonF_isGlowing = true;

                                        shotTimer -= elapsedTimeMilliseconds;
                                        if (shotTimer <= 0)
                                            shotTimer = 0;
                                    }

                                    // If neither flag was set this frame, the back cannon's Yellow
                                    // defaults are kept.
                                    if (shotTimer == 0)
                                    {
                                        Vector2 startingPosition = cannonBack_MuzzlePosition, aimVector = cannonBack_aimVector;
                                        ReflectType reflectType = ReflectType.Yellow;
                                        if (cannonF_isGlowing)
                                        {
                                            startingPosition = cannonFront_MuzzlePosition;
                                            aimVector = cannonFront_aimVector;
                                            reflectType = ReflectType.Purple;
                                        }

                                        // The target point is 512 units along the normalised aim
                                        // from the muzzle. FireBullet receives a direction from
                                        // two points, not from the aim vector itself.
                                        Enemy.FireBullet(startingPosition, startingPosition + (MIRIZOUtility.SafeNormalize(aimVector) * 512), false, MIRIZODifficultyEngine.GetValue(_idleShotSpeed), BulletStyle.Blast128, reflectType);

                                        // Recoil kicks the drawn body 48 units opposite the front
                                        // cannon's aim. The end of Update eases it back to zero.
                                        bodyOffset = MIRIZOUtility.SafeNormalize(cannonFront_aimVector) * -48 * 1;

                                        // Rerolls the cooldown and its sign, so each off-screen
                                        // shot may come from either cannon.
                                        shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleOffscreenShotCooldownMin), MIRIZODifficultyEngine.GetValue(_idleOffscreenShotCooldownMax));
                                        if (MIRIZOUtility.GetRandomBool())
                                            shotTimer *= -1;
                                    }
                                }
                                else
                                    shotTimer = 0;
                            }
                        }
                        else if (attackPhase < 2 + MIRIZODifficultyEngine.GetValue(_idleNumberOfVolleys)) // Wind up and shoot bullets.
                        {
                            // Between shots, once the boss reaches a spot and stands there for 320
                            // ms, a new spot is picked. The boss keeps shuffling while it fires.
                            if (behaviour_WalkToPosition(targetPositionX, elapsedTimeMilliseconds))
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 320) // Every 320ms.
                                {
                                    // Starting the candidate equal to the current target makes the
                                    // loop roll at least once. It rerolls until the new spot is at
                                    // least 128 units from the old one. Facing right it picks 512
                                    // units in from the left edge of the band; facing left, 512
                                    // units in from the right edge.
                                    float possibleDestinationPosition = targetPositionX;
                                    while (System.Math.Abs(possibleDestinationPosition - targetPositionX) < 128)
                                    {
                                        if (isFacingRight)
                                            possibleDestinationPosition = Game1.RandomNumber.Next(MIN_PREFERRED_X, MIN_PREFERRED_X + 512);
                                        else
                                            possibleDestinationPosition = Game1.RandomNumber.Next(MAX_PREFERRED_X - 512, MAX_PREFERRED_X);
                                    }

                                    targetPositionX = possibleDestinationPosition;
                                }
                            }
                            else
                                attackTimer = 0;

                            // The glow is requested every frame of the volley phase, because
                            // updateCannonReflectOverlays clears it after each frame.
                            if (fireFromFGCannon)
                                cannonF_isGlowing = true;
                            else
                                cannonB_isGlowing = true;

                            // Counts down to the next bullet. Any overshoot below 0 is discarded
                            // when the timer is reset to a fresh delay.
                            shotTimer -= elapsedTimeMilliseconds;
                            if (shotTimer <= 0)
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition, aimVector = cannonBack_aimVector;
                                ReflectType reflectType = ReflectType.Yellow;
                                if (fireFromFGCannon)
                                {
                                    startingPosition = cannonFront_MuzzlePosition;
                                    aimVector = cannonFront_aimVector;
                                    reflectType = ReflectType.Purple;
                                }

                                // With variance, speed is rolled from 5 below the base value up to
                                // 1 below it; for example, base 18 gives 13..17. The aim is
                                // rotated by a random multiple of 4 degrees from -12 to +12.
                                int shotSpeed = MIRIZODifficultyEngine.GetValue(_idleShotSpeed);
                                if (MIRIZODifficultyEngine.GetValue(_idleShotVariance))
                                {
                                    shotSpeed = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleShotSpeed) - 5, MIRIZODifficultyEngine.GetValue(_idleShotSpeed));

                                    aimVector = Vector2.Transform(aimVector, Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(-3, 4) * 4)));
                                }

                                Enemy.FireBullet(startingPosition, startingPosition + (MIRIZOUtility.SafeNormalize(aimVector) * 512), false, shotSpeed, BulletStyle.Blast128, reflectType);

                                bodyOffset = MIRIZOUtility.SafeNormalize(cannonFront_aimVector) * -48 * 1;

                                // While bullets remain, the short between-bullets delay applies.
                                // When the volley ends, the counter refills, the firing cannon
                                // flips, and the next idle phase begins.
                                shotCounter--;
                                if (shotCounter > 0)
                                    shotTimer = MIRIZODifficultyEngine.GetValue(_idleTimeBetweenBullets);
                                else
                                {
                                    shotTimer = MIRIZODifficultyEngine.GetValue(_idleTimeBetweenVolleys);

                                    shotCounter = MIRIZODifficultyEngine.GetValue(_idleBulletsPerVolley);
                                    fireFromFGCannon = !fireFromFGCannon;

                                    // The extra 125 ms is added when the next volley comes from
                                    // the back cannon. For example, with a 500 ms volley gap, a
                                    // front-to-back change waits 625 ms and a back-to-front change
                                    // waits 500 ms.
                                    if (!fireFromFGCannon) // Longer cooldown between pairs.
                                        shotTimer += 125;

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else // Cooldown phase. Choose a new state at the end.
                        {
                            // The cooldown only counts while the boss stands at its spot. Walking
                            // resets it.
                            if (behaviour_WalkToPosition(targetPositionX, elapsedTimeMilliseconds))
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldownTime))
                                {
                                    // BigShot is set directly, without going through
                                    // GetRandomBossState, so it is never recorded in the history.
                                    // The repeat checks only ever compare TakeOff, Rush and Hover.
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_idlePercentChanceOfBigShot)))
                                        BossState = BlastJumperState.BigShot;
                                    else
                                        BossState = GetRandomBossState(2, 4, false);
                                }
                            }
                            else
                                attackTimer = 0;
                        }
                        break;
                    }
                case BlastJumperState.BigShot:
                    {
                        legBG_Position = legBG_Position_Default;
                        legFG_Position = legFG_Position_Default;

                        // BigShot points both cannons up and away from the facing side. That is
                        // (1,-1) when facing left and (-1,-1) when facing right.
                        Vector2 cannonVector = new Vector2(1, -1);
                        if (isFacingRight)
                            cannonVector.X *= -1;
                        cannonFront_aimVector = Vector2.Lerp(cannonFront_aimVector, cannonVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        cannonBack_aimVector = Vector2.Lerp(cannonBack_aimVector, cannonVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        // The body is raised to 160 units above Center.Y while the body cannon is
                        // used.
                        float bodyCannonTargetHeight = Center.Y - 20 * 8;
                        if (attackPhase == 0) // Cover cannons and wait until they're fully covered.
                        {
                            // The setter leaves attackTimer at 0 on entry. Playing the sound and
                            // setting the timer to 1 makes the sound play exactly once, and the 50
                            // ms wait below then counts from 1.
                            if (attackTimer <= 0)
                            {
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Big Cannon Attack Turrets back", Center);
                                attackTimer = 1;
                            }

                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                            // The body moves 20% of the remaining distance per frame. The wait
                            // starts once it is within 8 units, scaled by TimeSpeed.
                            if (System.Math.Abs(bodyPosition.Y - bodyCannonTargetHeight) < 8 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 50)
                                {
                                    // The body cannon takes the player-matching colour by default,
                                    // and the opposite colour with the difficulty's unreflectable
                                    // percent. The colour is copied to the body cannon hitbox,
                                    // which Draw also uses to tint the cannon.
                                    bodyCannonColour = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                        bodyCannonColour = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    hb_bodyCannon.ReflectType = bodyCannonColour;

                                    MIRIZOAudioEngine.PlaySound("Blast Jumper Big Cannon Attack Cannon flap open", Center);

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }

                            shutterAnimFrameX = 0;
                        }
                        else if (attackPhase == 1) // Open base doors.
                        {
                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 50)
                            {
                                // Opens the shutter one frame every 50 ms and stops at frame 4,
                                // about 200 ms in all. Draw shows the body cannon and cover once
                                // the frame is above 0.
                                shutterAnimFrameX++;
                                if (shutterAnimFrameX >= 4)
                                    shutterAnimFrameX = 4;

                                attackTimer = 0;
                            }
                            if (shutterAnimFrameX >= 4)
                            {
                                bodyPosition.X = bodyPosition_Default.X;
                                bodyPosition.Y = bodyCannonTargetHeight;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2) // Open body cannon cover.
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 50)
                            {
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Big Cannon Attack Cannon Slide Out", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3) // Wait and charge. Fire a mega bullet.
                        {
                            attackTimer += elapsedTimeMilliseconds;

                            // With a 500 ms ramp, the shudder is 2 at 0 ms (the clamp floor), 6 at
                            // 250 ms, and 12 from 500 ms on.
                            float shuddersize = Microsoft.Xna.Framework.MathHelper.Clamp(attackTimer / 500.00f * 12.00f, 2.00f, 12.00f); // Start at 2, then get more intense every 0.5 second up to max power (12).
                            // A random direction is normalised and scaled to the shudder size, so
                            // the drawn body jitters by exactly that many units each frame.
                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= shuddersize;

                            // The cannon slides out by 20% of the remaining distance, capped at 9
                            // units per frame, then scaled by TimeSpeed. From 0 with a maximum of
                            // 152, 20% is 30.4, so the 9-unit cap applies until the gap is below
                            // 45.
                            bodyCannonExtrusion += Microsoft.Xna.Framework.MathHelper.Clamp(Microsoft.Xna.Framework.MathHelper.Lerp(bodyCannonExtrusion, bodyCannonExtrusion_Max, 0.2f) - bodyCannonExtrusion, 0, 1.00f * 9 * 1) * MIRIZOTimeEngine.TimeSpeed;

                            // Within 4 units of the maximum, scaled by TimeSpeed, the slide snaps
                            // to full. Only then does the warmup toward the shot count.
                            if (bodyCannonExtrusion >= bodyCannonExtrusion_Max - 4 * 1 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                bodyCannonExtrusion = bodyCannonExtrusion_Max;

                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bigShotWarmupTime))
                                {
                                    // Fires the large ball from the body cannon muzzle along the
                                    // facing direction, using the colour chosen in phase 0. The
                                    // colour is then reset to Unreflectable, so only this one
                                    // bullet carries it.
                                    Enemy.FireBullet(bodyCannon_MuzzlePosition, bodyCannon_MuzzlePosition + (bodyCannon_ShotDirection * 512), false, MIRIZODifficultyEngine.GetValue(_bigShotOneThirdSpeed), BulletStyle.Ball256, bodyCannonColour, 2, "Blast Jumper Big Cannon Attack SHOOT");
                                    // Recoil: the drawn body jumps 96 units and the boss is given
                                    // 30 units of velocity, both opposite the shot. Facing left,
                                    // the shot goes -X and the boss is pushed +X.
                                    bodyOffset.X = -bodyCannon_ShotDirection.X * 24 * 4;
                                    bodyOffset.Y = 0;
                                    velocity.X = -bodyCannon_ShotDirection.X * 30;
                                    bodyCannonColour = ReflectType.Unreflectable;
                                    hb_bodyCannon.ReflectType = ReflectType.Unreflectable;

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 4) // Close body cannon cover.
                        {
                            // The cannon retracts 60% of the way per frame, while the recoil
                            // velocity bleeds off at 10% per frame.
                            bodyCannonExtrusion = Microsoft.Xna.Framework.MathHelper.Lerp(bodyCannonExtrusion, 0, 0.6f * MIRIZOTimeEngine.TimeSpeed);

                            bodyPosition.X = bodyPosition_Default.X;
                            velocity.X = Microsoft.Xna.Framework.MathHelper.Lerp(velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            // After the cooldown, both values are zeroed outright so nothing
                            // carries into the next phase.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bigShotCooldownTime))
                            {
                                bodyCannonExtrusion = 0;
                                velocity = Vector2.Zero;

                                MIRIZOAudioEngine.PlaySound("Blast Jumper Big Cannon Attack Close Cannon Flap", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 5) // Close array doors.
                        {
                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyPosition_Default.Y, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 62) // Update every ~1/16th second, since 1/64th of a second will seem too fast with the Lerped highlight fade.
                            {
                                // Closes the shutter one frame at a time, the reverse of phase 1's
                                // opening.
                                shutterAnimFrameX--;
                                if (shutterAnimFrameX <= 0)
                                    shutterAnimFrameX = 0;

                                attackTimer = 0;
                            }
                            if (shutterAnimFrameX <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyPosition_Default.Y, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            // After a 200 ms settle, the pose snaps to default. BigShot then goes
                            // straight to another attack instead of returning to Idle.
                            if (attackTimer >= 200)
                            {
                                bodyPosition = bodyPosition_Default;

                                BossState = GetRandomBossState(2, 4, false);
                            }
                        }
                        break;
                    }
                case BlastJumperState.TakeOff:
                    {
                        legBG_Position = legBG_Position_Default;
                        legFG_Position = legFG_Position_Default;

                        // TakeOff turns both cannons downward, 20% of the way per frame.
                        cannonFront_aimVector = Vector2.Lerp(cannonFront_aimVector, new Vector2(0, 1), 0.2f * MIRIZOTimeEngine.TimeSpeed);
                        cannonBack_aimVector = Vector2.Lerp(cannonBack_aimVector, new Vector2(0, 1), 0.2f * MIRIZOTimeEngine.TimeSpeed);

                        // Raises the body to 160 units above Center.Y, the same height BigShot
                        // uses.
                        float bodyCannonTargetHeight = Center.Y - 20 * 8;
                        if (attackPhase == 0) // Close base doors.
                        {
                            // Same one-shot sound trick as BigShot: the setter zeroed the timer,
                            // and setting it to 1 stops the sound replaying.
                            if (attackTimer <= 0)
                            {
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Lower Weapons Fast", Center);
                                attackTimer = 1;
                            }

                            shutterAnimFrameX = 0;

                            // The first TakeOff bullet always comes from the front cannon. The
                            // cannons then alternate on every shot.
                            fireFromFGCannon = true;
                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                            // Waits 100 ms after the body comes within 8 units of the raised
                            // height.
                            if (System.Math.Abs(bodyPosition.Y - bodyCannonTargetHeight) < 8 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 100)
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 1) // Wait and rattle.
                        {
                            attackTimer += elapsedTimeMilliseconds;

                            // The shudder ramps from the floor of 2 to 20 over the warmup. With a
                            // 300 ms warmup, 60 ms in gives 4.
                            float shuddersize = Microsoft.Xna.Framework.MathHelper.Clamp(attackTimer / MIRIZODifficultyEngine.GetValue(_takeOffWarmupTime) * 20.00f, 2.00f, 20.00f); // Start at 2, then get more intense up to max power (20).
                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= shuddersize;

                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                            // The bullet interval eases from 512 ms down to 96 ms over the warmup.
                            // With a 300 ms warmup, at 150 ms the interval is 304 ms.
                            int shootTimeBetweenBullets = (int)Microsoft.Xna.Framework.MathHelper.Lerp(512, 96, attackTimer / MIRIZODifficultyEngine.GetValue(_takeOffWarmupTime));

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= shootTimeBetweenBullets)
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition, aimVector = cannonBack_aimVector;
                                ReflectType reflectType = ReflectType.Yellow;
                                if (fireFromFGCannon)
                                {
                                    startingPosition = cannonFront_MuzzlePosition;
                                    aimVector = cannonFront_aimVector;
                                    reflectType = ReflectType.Purple;
                                }

                                string soundName = "Blast Jumper Shoot Round Bullet";
                                if (!fireFromFGCannon)
                                    soundName = null;

                                bodyOffset = MIRIZOUtility.SafeNormalize(cannonFront_aimVector) * -48 * 1;

                                // Bullets leave the current cannon with a spread of -16..16
                                // degrees and a speed of 16..29, because Random.Next excludes its
                                // upper bound. Only front-cannon shots get the sound name;
                                // back-cannon shots pass null.
                                Enemy.FireBullet(startingPosition, startingPosition + (Vector2.Transform(MIRIZOUtility.SafeNormalize(aimVector), Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16 + 1)))) * 512), false, Game1.RandomNumber.Next(16, 30), BulletStyle.Ball128, reflectType, 0, soundName);

                                fireFromFGCannon = !fireFromFGCannon;
                                // The timer restarts at a random value below half the interval, so
                                // the real gap varies between half and all of it.
                                shotTimer = Game1.RandomNumber.Next(0, shootTimeBetweenBullets / 2);
                            }

                            // Uses a strict greater-than, so the phase ends on the first frame
                            // past the warmup.
                            if (attackTimer > MIRIZODifficultyEngine.GetValue(_takeOffWarmupTime))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2) // Take off!
                        {
                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= 20;

                            // The body eases back to its default pose while lift-off thrust is
                            // applied. Weight is halved to 1.25 for this frame only.
                            bodyPosition = Vector2.Lerp(bodyPosition, bodyPosition_Default, 0.25f * MIRIZOTimeEngine.TimeSpeed);
                            weight = 1.25f;

                            shotTimer += elapsedTimeMilliseconds;
                            // Fires about every 48 ms. Each shot pushes velocity.Y up by 5, and
                            // that stacking impulse is what lifts the boss.
                            if (shotTimer >= 48)
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition, aimVector = cannonBack_aimVector;
                                ReflectType reflectType = ReflectType.Yellow;
                                if (fireFromFGCannon)
                                {
                                    startingPosition = cannonFront_MuzzlePosition;
                                    aimVector = cannonFront_aimVector;
                                    reflectType = ReflectType.Purple;
                                }

                                string soundName = "Blast Jumper Shoot Round Bullet";
                                if (!fireFromFGCannon)
                                    soundName = null;

                                bodyOffset = MIRIZOUtility.SafeNormalize(cannonFront_aimVector) * -48 * 1;

                                Enemy.FireBullet(startingPosition, startingPosition + (Vector2.Transform(MIRIZOUtility.SafeNormalize(aimVector), Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16 + 1)))) * 512), false, Game1.RandomNumber.Next(16, 30), BulletStyle.Ball128, reflectType, 0, soundName);

                                velocity.Y -= 5;

                                fireFromFGCannon = !fireFromFGCannon;
                                // Restarting at a random 0..23 makes the real gaps 25 to 48 ms.
                                shotTimer = Game1.RandomNumber.Next(0, 24);
                            }

                            // Lift-off ends once the boss's bottom edge is above whichever is
                            // higher on screen: the camera's top edge or the room's top.
                            if (MaxY < System.Math.Min(Game1.Camera.ViewArea.Top, BossRoom_MinY))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3) // Shoot a rain of bullets from above.
                        {
                            MIRIZOStyleEngine.Persist();

                            // While it rains bullets the boss is parked at -9999 with no velocity.
                            // Persist is called every frame it stays off-screen.
                            velocity = Vector2.Zero;
                            center = new Vector2(-9999);

                            bodyPosition = bodyPosition_Default;
                            legBG_Position = legBG_Position_Default;
                            legFG_Position = legFG_Position_Default;

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_takeOffShotRainMaxCooldown))
                            {
                                // Rain starts from a random X at least 128 units inside each wall,
                                // at the camera's top edge, and points down with a spread of
                                // -16..16 degrees.
                                Vector2 startingPosition = new Vector2(Game1.RandomNumber.Next(BossRoom_MinX + 128, BossRoom_MaxX - 128), Game1.Camera.ViewArea.Top);
                                Vector2 aimVector = Vector2.Transform(MIRIZOUtility.SafeNormalize(new Vector2(0, 1)), Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16 + 1))));

                                if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
                                {
                                    // Under a closed roof found by SetBossRoomDimensions, bullets
                                    // start no higher than 48 units below the room top.
                                    if (bossArenaClosedRoof && startingPosition.Y < BossRoom_MinY + 48)
                                        startingPosition.Y = BossRoom_MinY + 48;
                                }

                                // Each rain bullet takes the matching or the opposite colour on a
                                // fair coin. About 30% of them carry the shot sound.
                                ReflectType reflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool())
                                    reflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);

                                string bulletSoundName = null;
                                if (MIRIZOUtility.GetRandomBool(30))
                                    bulletSoundName = "Blast Jumper Shoot Round Bullet";

                                // Speed is rolled from the min up to one below the max; for the
                                // third entry, 8..17.
                                Enemy.FireBullet(startingPosition, startingPosition + (aimVector * 512), false, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_takeOffShotSpeedMin), MIRIZODifficultyEngine.GetValue(_takeOffShotSpeedMax)), BulletStyle.Ball128, reflectType, 0, bulletSoundName);

                                // As with the other timers, restarting at a random value below
                                // half the ceiling spreads the gaps between half and all of the
                                // cooldown.
                                shotTimer = Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_takeOffShotRainMaxCooldown) / 2);
                            }

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_takeOffRainDuration))
                            {
                                // After the rain the facing flips. The landing target is the band
                                // edge on the new facing side: MIN_PREFERRED_X when facing right,
                                // MAX_PREFERRED_X when facing left.
                                isFacingRight = !isFacingRight;

                                targetPositionX = MIN_PREFERRED_X;
                                if (!isFacingRight)
                                    targetPositionX = MAX_PREFERRED_X;

                                MIRIZOAudioEngine.PlaySound("Blast Jumper Warn of Drop (after aerial attack)", onlyOneInstanceAllowed: true);

                                // The reticle is placed 192 units above the floor at the target X.
                                // It starts invisible at scale 12, and Update fades it in and
                                // shrinks it.
                                reticlePosition = new Vector2(targetPositionX, BossRoom_MaxY - 192);
                                reticleAlpha = 0;
                                reticleScale = 12.00f;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 4) // Warn of the landing spot, optionally still raining bullets.
                        {
                            MIRIZOStyleEngine.Persist();

                            velocity = Vector2.Zero;
                            center = new Vector2(-9999);

                            bodyPosition = bodyPosition_Default;
                            legBG_Position = legBG_Position_Default;
                            legFG_Position = legFG_Position_Default;

                            // Off by default for the first difficulty entry. Otherwise the same
                            // rain continues while the reticle warns of the landing spot.
                            if (MIRIZODifficultyEngine.GetValue(_takeOffShootDuringWarning))
                            {
                                shotTimer += elapsedTimeMilliseconds;
                                if (shotTimer >= MIRIZODifficultyEngine.GetValue(_takeOffShotRainMaxCooldown))
                                {
                                    Vector2 startingPosition = new Vector2(Game1.RandomNumber.Next(BossRoom_MinX + 128, BossRoom_MaxX - 128), Game1.Camera.ViewArea.Top);
                                    Vector2 aimVector = Vector2.Transform(MIRIZOUtility.SafeNormalize(new Vector2(0, 1)), Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16 + 1))));

                                    if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
                                    {
                                        if (bossArenaClosedRoof && startingPosition.Y < BossRoom_MinY + 48)
                                            startingPosition.Y = BossRoom_MinY + 48;
                                    }

                                    ReflectType reflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool())
                                        reflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);

                                    string bulletSoundName = null;
                                    if (MIRIZOUtility.GetRandomBool(30))
                                        bulletSoundName = "Blast Jumper Shoot Round Bullet";

                                    Enemy.FireBullet(startingPosition, startingPosition + (aimVector * 512), false, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_takeOffShotSpeedMin), MIRIZODifficultyEngine.GetValue(_takeOffShotSpeedMax)), BulletStyle.Ball128, reflectType, 0, bulletSoundName);

                                    shotTimer = Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_takeOffShotRainMaxCooldown) / 2);
                                }
                            }

                            attackTimer += elapsedTimeMilliseconds;
                            // When the warning ends, the boss reappears 128 units above the room
                            // top, straight above the target, with all motion zeroed.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_takeOffWarnBeforeLand))
                            {
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Fall Down Fast (after aerial attack)", onlyOneInstanceAllowed: true);

                                velocity = Vector2.Zero;
                                center.X = targetPositionX;
                                center.Y = BossRoom_MinY - 128;

                                bodyPosition = bodyPosition_Default;
                                legBG_Position = legBG_Position_Default;
                                legFG_Position = legFG_Position_Default;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 5) // Fall down at the target position, then open up his eyes.
                        {
                            // The fall gets one extra update this frame. X and velocity are forced
                            // every frame, so the drop is perfectly vertical at 30 units per
                            // update.
                            extraUpdates = 1;

                            center.X = targetPositionX;
                            velocity.X = 0;
                            velocity.Y = 3 * 10;

                            bodyPosition = bodyPosition_Default;
                            legBG_Position = legBG_Position_Default;
                            legFG_Position = legFG_Position_Default;

                            // The reticle is hidden once the boss's bottom edge passes the room's
                            // vertical center, and again on landing.
                            if (MaxY > BossRoom_CenterY)
                                reticlePosition = new Vector2(-9999);

                            // OnGround is set by the floor check at the end of the previous
                            // Update. The landing squashes the drawn body 128 units down, which
                            // then eases back; it also shakes the camera and raises four dust
                            // clouds under each leg.
                            if (OnGround)
                            {
                                bodyOffset.Y = 128;
                                Game1.Camera.Shake(70, 0.975f);
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Land", onlyOneInstanceAllowed: true);
                                reticlePosition = new Vector2(-9999);
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(-4, 13) * 8, new Vector2(-9, 0));
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(-1, 13) * 8, new Vector2(-3, 0), false);
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(1, 13) * 8, new Vector2(4, 0), false);
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(4, 13) * 8, new Vector2(8, 0));
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(-4, 13) * 8, new Vector2(-9, 0));
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(-1, 13) * 8, new Vector2(-3, 0), false);
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(1, 13) * 8, new Vector2(4, 0), false);
                                MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(4, 13) * 8, new Vector2(8, 0));

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            // A POST_SLAM_PAUSE_TIME rest after landing, then back to Idle, whose
                            // phase 0 picks a new walk target.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= POST_SLAM_PAUSE_TIME)
                            {
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Turrets move into firing position", Center);

                                BossState = BlastJumperState.Idle;
                            }
                        }
                        break;
                    }
                case BlastJumperState.Rush:
                    {
                        legBG_Position = legBG_Position_Default;
                        legFG_Position = legFG_Position_Default;

                        // The cannons point along +X when facing left and -X when facing right,
                        // the opposite side to the direction the rush travels.
                        Vector2 cannonVector = new Vector2(1, 0);
                        if (isFacingRight)
                            cannonVector.X *= -1;
                        cannonFront_aimVector = Vector2.Lerp(cannonFront_aimVector, cannonVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        cannonBack_aimVector = Vector2.Lerp(cannonBack_aimVector, cannonVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        // Raises the body to 200 units above Center.Y, higher than BigShot and
                        // TakeOff.
                        float bodyCannonTargetHeight = Center.Y - 25 * 8;
                        if (attackPhase == 0) // Cover cannons and wait until they're fully covered.
                        {
                            shutterAnimFrameX = 0;

                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            // A tighter threshold of 6 units and a 125 ms wait come before the
                            // charge colour is picked.
                            if (System.Math.Abs(bodyPosition.Y - bodyCannonTargetHeight) < 6 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 125)
                                {
                                    // The whole boss and its nose hitbox take the matching colour,
                                    // or the opposite one with the unreflectable percent. This
                                    // colour is what WasReflected_Perfect is tested against during
                                    // the charge.
                                    ReflectType tempReflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                        tempReflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    ReflectType = tempReflectType;
                                    hb_nose.ReflectType = this.ReflectType;
                                    // Shows a warning particle at reflectWarning_particleLocation,
                                    // scaled by 3, alongside the blink sound.
                                    makeParticle_ReflectWarning(reflectWarning_particleLocation, 3.00f);
                                    MIRIZOAudioEngine.PlaySound("Blast Jumper Charge start blink", Center, onlyOneInstanceAllowed: true);

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 1) // Wind up.
                        {
                            attackTimer += elapsedTimeMilliseconds;

                            // The shudder here floors at 4 instead of 2 and tops out at 20 when
                            // the warmup ends.
                            float shuddersize = Microsoft.Xna.Framework.MathHelper.Clamp(attackTimer / MIRIZODifficultyEngine.GetValue(_rushWarmupTime) * 20.00f, 4.00f, 20.00f); // Start at 4, then get more intense up to max power (20).
                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= shuddersize;

                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                            // The interval eases from 512 ms to the difficulty's charge cooldown.
                            // With a 600 ms warmup and a 40 ms cooldown, 300 ms in gives 276 ms.
                            int shootTimeBetweenBullets = (int)Microsoft.Xna.Framework.MathHelper.Lerp(512, MIRIZODifficultyEngine.GetValue(_rushShotCooldownTime), attackTimer / MIRIZODifficultyEngine.GetValue(_rushWarmupTime));

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= shootTimeBetweenBullets)
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition, aimVector = cannonBack_aimVector;
                                ReflectType reflectType = ReflectType.Yellow;
                                if (fireFromFGCannon)
                                {
                                    startingPosition = cannonFront_MuzzlePosition;
                                    aimVector = cannonFront_aimVector;
                                    reflectType = ReflectType.Purple;
                                }

                                // Every wind-up shot plays the sound; the back-cannon shots are
                                // not silenced as they are elsewhere.
                                string soundName = "Blast Jumper Shoot Round Bullet";

                                bodyOffset = MIRIZOUtility.SafeNormalize(cannonFront_aimVector) * -48 * 1;

                                Enemy.FireBullet(startingPosition, startingPosition + (Vector2.Transform(MIRIZOUtility.SafeNormalize(aimVector), Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(-18, 18 + 1)))) * 512), false, Game1.RandomNumber.Next(16, 24), BulletStyle.Ball128, reflectType, 0, soundName);

                                // Each wind-up shot nudges the boss 0.4 toward its facing side,
                                // capped at 6 either way, so it creeps forward before the charge.
                                if (isFacingRight)
                                    velocity.X += 0.4f * 1;
                                else
                                    velocity.X -= 0.4f * 1;

                                velocity.X = Microsoft.Xna.Framework.MathHelper.Clamp(velocity.X, -6 * 1, 6 * 1);

                                fireFromFGCannon = !fireFromFGCannon;
                                shotTimer = Game1.RandomNumber.Next(0, shootTimeBetweenBullets / 2);
                            }

                            if (attackTimer > MIRIZODifficultyEngine.GetValue(_rushWarmupTime))
                            {
                                // The charge starts at the half-speed value toward the facing
                                // side, and the charge loop is raised to full volume.
                                if (isFacingRight)
                                    velocity.X = MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);
                                else
                                    velocity.X = -MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);

                                loopingCue_chargeNoise.Volume = 1;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2) // Rush The Player!
                        {
                            // The charge gets one extra update per frame. The body leans ahead by
                            // eight times the horizontal velocity, eased in at 25% per frame.
                            extraUpdates = 1;

                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= 16;

                            bodyPosition = Vector2.Lerp(bodyPosition, bodyPosition_Default + new Vector2(Velocity.X * 8, 0), 0.25f * MIRIZOTimeEngine.TimeSpeed);

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_rushShotCooldownTime))
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition, aimVector = cannonBack_aimVector;
                                ReflectType reflectType = ReflectType.Yellow;
                                if (fireFromFGCannon)
                                {
                                    startingPosition = cannonFront_MuzzlePosition;
                                    aimVector = cannonFront_aimVector;
                                    reflectType = ReflectType.Purple;
                                }

                                string soundName = "Blast Jumper Shoot Round Bullet";
                                if (!fireFromFGCannon)
                                    soundName = null;

                                bodyOffset = MIRIZOUtility.SafeNormalize(cannonFront_aimVector) * -48 * 1;

                                // Spread here is -18..18 degrees, and speeds come from the rush
                                // min/max arrays, upper bound excluded.
                                Enemy.FireBullet(startingPosition, startingPosition + (Vector2.Transform(MIRIZOUtility.SafeNormalize(aimVector), Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians(Game1.RandomNumber.Next(-18, 18 + 1)))) * 512), false, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_rushShotSpeedMin), MIRIZODifficultyEngine.GetValue(_rushShotSpeedMax)), BulletStyle.Ball128, reflectType, 0, soundName);

                                // Each charge shot adds 1.5 to the speed, and nothing caps it. For
                                // example, starting at 16, ten shots later the charge runs at 31.
                                if (isFacingRight)
                                    velocity.X += 1.5f * 1;
                                else
                                    velocity.X -= 1.5f * 1;

                                fireFromFGCannon = !fireFromFGCannon;
                                shotTimer = Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_rushShotCooldownTime) / 2);
                            }

                            // The charge ends 768 units past either wall.
                            if (center.X < BossRoom_MinX - 768 || center.X > BossRoom_MaxX + 768)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();

                            velocity = Vector2.Zero;
                            // The boss is parked 6400 units past the wall on the side it left by,
                            // with Y at -9999. Idle phase 0 later pulls it back to within 450
                            // units of that wall.
                            if (center.X > BossRoom_CenterX)
                                center.X = BossRoom_MaxX + 800 * 8;
                            else
                                center.X = BossRoom_MinX - 800 * 8;
                            center.Y = -9999;

                            bodyPosition = bodyPosition_Default;
                            legBG_Position = legBG_Position_Default;
                            legFG_Position = legFG_Position_Default;

                            // The charge loop fades by 2.5% per frame while the boss waits, then
                            // is cut to 0 when Idle resumes.
                            loopingCue_chargeNoise.Volume *= 0.975f;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushCooldownTime))
                            {
                                loopingCue_chargeNoise.Volume = 0;
                                BossState = BlastJumperState.Idle;
                            }
                        }

                        // Pans the charge loop by the boss's X on every Rush frame, including the
                        // parked ones.
                        updateLoopingCuePan();

                        break;
                    }
                case BlastJumperState.Hover:
                    {
                        // The hover line sits 55% of the way from the room top to the floor, or
                        // 42.5% for difficulty index 2 and above.
                        int hoverY = (int)Microsoft.Xna.Framework.MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.55f);
                        if ((int)MIRIZODifficultyEngine.CurrentDifficulty >= 2)
                            hoverY = (int)Microsoft.Xna.Framework.MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.425f);

                        legBG_Position = legBG_Position_Default;
                        legFG_Position = legFG_Position_Default;

                        Vector2 cannonVector = new Vector2(0, 1);
                        cannonFront_aimVector = Vector2.Lerp(cannonFront_aimVector, cannonVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        cannonBack_aimVector = Vector2.Lerp(cannonBack_aimVector, cannonVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        float bodyCannonTargetHeight = Center.Y - 30 * 8;

                        // Colour cycle driven by shotCounter. With a switch count of 12, shots
                        // fired at counts 0..12 take the opposite colour and counts 13..24 take
                        // the matching colour. The counter then wraps to 0 after the shot at 24.
                        ReflectType shotColour = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                        if (shotCounter > MIRIZODifficultyEngine.GetValue(_hoverSwitchColorAfterThisManyShots))
                            shotColour = DetermineReflectType(BulletReflectProperties.MatchingPlayer);

                        // When Game1.Player is a Player_Plucky the cooldown is raised to at least
                        // 48 ms. Of the listed entries, only 40 is affected.
                        int shotCooldown = MIRIZODifficultyEngine.GetValue(_hoverShotCooldown);
                        if (Game1.Player is Player_Plucky && shotCooldown < 48)
                            shotCooldown = 48;

                        if (attackPhase == 0) // Cover cannons and wait until they're fully covered.
                        {
                            if (attackTimer <= 0)
                            {
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Lower Weapons Slow", Center);
                                attackTimer = 1;
                            }

                            shutterAnimFrameX = 0;

                            // Clears the colour cycle so each hover starts with opposite-colour
                            // shots.
                            shotCounter = 0;

                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            if (System.Math.Abs(bodyPosition.Y - bodyCannonTargetHeight) < 6 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 400)
                                {
                                    // Picks a new player target before firing begins. Phase 2
                                    // later reads PlayerTarget to choose which way to fly.
                                    GetNewPlayerTarget();

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 1) // Wait and rattle, then fire.
                        {
                            // A fixed 350 ms charge, independent of difficulty.
                            int shootChargeTime = 350;

                            attackTimer += elapsedTimeMilliseconds;

                            float shuddersize = Microsoft.Xna.Framework.MathHelper.Clamp(attackTimer / shootChargeTime * 12.00f, 2.00f, 12.00f); // Start at 2, then get more intense up to max power (12).
                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= shuddersize;

                            bodyPosition.X = bodyPosition_Default.X;
                            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, bodyCannonTargetHeight, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                            // Eases the interval from 512 ms to the hover cooldown over the
                            // charge. With a 48 ms cooldown, halfway gives 280 ms.
                            int shootTimeBetweenBullets = (int)Microsoft.Xna.Framework.MathHelper.Lerp(512, shotCooldown, attackTimer / shootChargeTime);

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= shootTimeBetweenBullets)
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition;
                                if (fireFromFGCannon)
                                    startingPosition = cannonFront_MuzzlePosition;

                                // Hover bullets always point straight down, whatever the eased
                                // cannon aim. Unlike the other shots, these pass true as
                                // FireBullet's third argument.
                                Vector2 aimVector = new Vector2(0, 1);
                                bodyOffset = MIRIZOUtility.SafeNormalize(aimVector) * -48 * 1;

                                string soundName = "Blast Jumper Shoot Round Bullet";
                                if (!fireFromFGCannon)
                                    soundName = null;

                                Enemy.FireBullet(startingPosition, startingPosition + (aimVector * 512), true, MIRIZODifficultyEngine.GetValue(_hoverShotSpeed), BulletStyle.Ball128, shotColour, 0, soundName);

                                // Advances the colour cycle and wraps it once it passes twice the
                                // switch count.
                                shotCounter++;
                                if (shotCounter > MIRIZODifficultyEngine.GetValue(_hoverSwitchColorAfterThisManyShots) * 2)
                                    shotCounter = 0;

                                fireFromFGCannon = !fireFromFGCannon;
                                shotTimer = Game1.RandomNumber.Next(0, shootTimeBetweenBullets / 2);
                            }

                            if (attackTimer > shootChargeTime)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2) // Hover horizontally while bullets shoot down.
                        {
                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= 12;

                            bodyPosition = Vector2.Lerp(bodyPosition, bodyPosition_Default, 0.25f * MIRIZOTimeEngine.TimeSpeed);
                            weight = 1.25f;

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= shotCooldown)
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition;
                                if (fireFromFGCannon)
                                    startingPosition = cannonFront_MuzzlePosition;

                                Vector2 aimVector = new Vector2(0, 1);
                                bodyOffset = MIRIZOUtility.SafeNormalize(aimVector) * -48 * 1;

                                string soundName = "Blast Jumper Shoot Round Bullet";
                                if (!fireFromFGCannon)
                                    soundName = null;

                                Enemy.FireBullet(startingPosition, startingPosition + (aimVector * 512), true, MIRIZODifficultyEngine.GetValue(_hoverShotSpeed), BulletStyle.Ball128, shotColour, 0, soundName);

                                shotCounter++;
                                if (shotCounter > MIRIZODifficultyEngine.GetValue(_hoverSwitchColorAfterThisManyShots) * 2)
                                    shotCounter = 0;

                                // Each hover shot adds 4.5 of upward velocity, on top of the
                                // per-frame lift below.
                                velocity.Y -= 1.5f * 3;

                                fireFromFGCannon = !fireFromFGCannon;
                                shotTimer = Game1.RandomNumber.Next(0, shotCooldown / 2);
                            }

                            // Vertical hold. Above the hover line, velocity is forced to 8 and
                            // after the subtraction is clamped to 4 downward. Below the line, it
                            // loses 3 per frame toward -13 upward. The boss therefore climbs until
                            // its top passes the line, then settles.
                            if (MinY < hoverY)
                                velocity.Y = 8;
                            velocity.Y = Microsoft.Xna.Framework.MathHelper.Clamp(velocity.Y - 3, -13, 4);

                            // The warmup only counts once the top edge is within two tiles below
                            // the hover line.
                            if (MinY < hoverY + Game1.TileSize * 2)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_hoverWarmupTime))
                                {
                                    // The horizontal target is set far past the wall on the
                                    // player's side, so the pass sweeps toward the player.
                                    if (PlayerTarget.Center.X < Center.X)
                                        targetPositionX = BossRoom_MinX - 800 * 8;
                                    else
                                        targetPositionX = BossRoom_MaxX + 800 * 8;

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 3) // Move horzontally until off-screen.
                        {
                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= 12;

                            bodyPosition = Vector2.Lerp(bodyPosition, bodyPosition_Default, 0.25f * MIRIZOTimeEngine.TimeSpeed);
                            weight = 1.25f;

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= shotCooldown)
                            {
                                Vector2 startingPosition = cannonBack_MuzzlePosition;
                                if (fireFromFGCannon)
                                    startingPosition = cannonFront_MuzzlePosition;

                                Vector2 aimVector = new Vector2(0, 1);
                                bodyOffset = MIRIZOUtility.SafeNormalize(aimVector) * -48 * 1;

                                string soundName = "Blast Jumper Shoot Round Bullet";
                                if (!fireFromFGCannon)
                                    soundName = null;

                                Enemy.FireBullet(startingPosition, startingPosition + (aimVector * 512), true, MIRIZODifficultyEngine.GetValue(_hoverShotSpeed), BulletStyle.Ball128, shotColour, 0, soundName);

                                shotCounter++;
                                if (shotCounter > MIRIZODifficultyEngine.GetValue(_hoverSwitchColorAfterThisManyShots) * 2)
                                    shotCounter = 0;

                                // Shots during the sideways pass give a smaller lift of 3.
                                velocity.Y -= 1 * 3;

                                fireFromFGCannon = !fireFromFGCannon;
                                shotTimer = Game1.RandomNumber.Next(0, shotCooldown / 2);
                            }

                            // Same vertical hold as phase 2, with a softer push of 6 and an upward
                            // limit of 8.
                            if (MinY < hoverY)
                                velocity.Y = 6;
                            velocity.Y = Microsoft.Xna.Framework.MathHelper.Clamp(velocity.Y - 3, -8, 4);

                            // The cannons are set directly rather than eased. They tilt down and
                            // against the motion, (±1, 3), and the muzzle and animation code
                            // normalise that vector.
                            if (velocity.X > 0)
                                cannonVector.X = -1;
                            else
                                cannonVector.X = 1;
                            cannonVector.Y = 3;
                            cannonFront_aimVector = cannonVector;
                            cannonBack_aimVector = cannonVector;

                            // Accelerates 0.32 per frame, scaled by TimeSpeed, toward the target
                            // side, capped at the difficulty's horizontal speed either way.
                            if (targetPositionX < BossRoom_CenterX)
                                velocity.X -= 0.32f * MIRIZOTimeEngine.TimeSpeed;
                            else
                                velocity.X += 0.32f * MIRIZOTimeEngine.TimeSpeed;

                            velocity.X = Microsoft.Xna.Framework.MathHelper.Clamp(velocity.X, -(MIRIZODifficultyEngine.GetValue(_hoverHorizontalMoveSpeed)), (MIRIZODifficultyEngine.GetValue(_hoverHorizontalMoveSpeed)));

                            // The pass ends once the boss is more than 450 units past either wall.
                            if ((center.X < BossRoom_MinX - 450) || (center.X > BossRoom_MaxX + 450))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 4) // Wait offscreen; lower yourself down to the floor.
                        {
                            MIRIZOStyleEngine.Persist();

                            velocity = Vector2.Zero;
                            // Parked like Rush, 6400 units past the exit side. The landing sound
                            // and camera shake play after 400 ms while the boss is still
                            // off-screen.
                            if (center.X > BossRoom_CenterX)
                                center.X = BossRoom_MaxX + 800 * 8;
                            else
                                center.X = BossRoom_MinX - 800 * 8;
                            center.Y = -9999;

                            bodyPosition = bodyPosition_Default;
                            legBG_Position = legBG_Position_Default;
                            legFG_Position = legFG_Position_Default;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 400)
                            {
                                MIRIZOAudioEngine.PlaySound("Blast Jumper Land", null, 0.9f, -99, true);
                                Game1.Camera.Shake(64, 0.975f);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            // After the cooldown, Idle phase 0 drops the boss back onto the floor
                            // near that side.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_hoverCooldownTime))
                                BossState = BlastJumperState.Idle;
                        }

                        break;
                    }
                case BlastJumperState.Reflected:
                    {
                        legBG_Position = legBG_Position_Default;
                        legFG_Position = legFG_Position_Default;

                        // Same forward aim as Rush. The charge below runs backward along the path
                        // the rush came from.
                        Vector2 cannonVector = new Vector2(1, 0);
                        if (isFacingRight)
                            cannonVector.X *= -1;
                        cannonFront_aimVector = Vector2.Lerp(cannonFront_aimVector, cannonVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        cannonBack_aimVector = Vector2.Lerp(cannonBack_aimVector, cannonVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        float bodyCannonTargetHeight = Center.Y - 25 * 8;
                        if (attackPhase == 0) // Charge towards player.
                        {
                            // One extra update per frame, with the charge loop at full volume for
                            // the whole return charge.
                            extraUpdates = 1;
                            loopingCue_chargeNoise.Volume = 1;

                            bodyOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                            bodyOffset = MIRIZOUtility.SafeNormalize(bodyOffset);
                            bodyOffset *= 20;

                            // The lean follows velocity, as in the Rush charge.
                            bodyPosition = Vector2.Lerp(bodyPosition, bodyPosition_Default + new Vector2(Velocity.X * 8, 0), 0.25f * MIRIZOTimeEngine.TimeSpeed);

                            // Any EnemyBullet_Generic whose center is within its radius plus 384
                            // units of the boss's center is destroyed, costing the boss 10
                            // reflected damage per bullet.
                            foreach (EnemyBullet_Generic bullet in MIRIZOEntityEngine.FindAllActive<EnemyBullet_Generic>())
                            {
                                Vector2 bulletDistance = bullet.Center - Center;
                                if (bulletDistance.Length() < bullet.Radius + 384)
                                {
                                    TakeReflectedDamage(10);
                                    bullet.KillMe();
                                }
                            }

                            // The velocity is opposite to the one Rush gave: facing right now
                            // means moving left at 30 units per update.
                            if (isFacingRight)
                                velocity.X = -30;
                            else
                                velocity.X = 30;

                            // The charge ends 640 units past a wall.
                            if (Center.X < BossRoom_MinX - 640 || Center.X > BossRoom_MaxX + 640)
                            {
                                // The explosion rotation is -90 degrees by default and +90 degrees
                                // when the boss exits on the left. Its X is clamped to within 256
                                // units of the walls so it stays near the room.
                                float impactRotation = Microsoft.Xna.Framework.MathHelper.ToRadians(-90);
                                if (Center.X < BossRoom_CenterX)
                                    impactRotation = Microsoft.Xna.Framework.MathHelper.ToRadians(90);

                                Boss.MakeParticle_FinalExplosion(new Vector2(Microsoft.Xna.Framework.MathHelper.Clamp(Center.X, BossRoom_MinX - 256, BossRoom_MaxX + 256), bodyPosition.Y), true, 256, true, impactRotation);

                                Game1.Camera.Shake(128, 0.95f);

                                // The impact costs 11% of max health, truncated; for example, 3000
                                // max health loses 330.
                                TakeReflectedDamage((int)(MaxHealth * 0.11f), true);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            MIRIZOStyleEngine.Persist();
                            // The charge loop fades by 2.5% per frame over the 750 ms wait, then
                            // is cut to 0 when Idle takes over.
                            loopingCue_chargeNoise.Volume *= 0.975f;

                            velocity = Vector2.Zero;
                            if (center.X > BossRoom_CenterX)
                                center.X = BossRoom_MaxX + 800 * 8;
                            else
                                center.X = BossRoom_MinX - 800 * 8;
                            center.Y = -9999;

                            bodyPosition = bodyPosition_Default;
                            legBG_Position = legBG_Position_Default;
                            legFG_Position = legFG_Position_Default;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 750)
                            {
                                loopingCue_chargeNoise.Volume = 0;
                                BossState = BlastJumperState.Idle;
                            }
                        }

                        updateLoopingCuePan();

                        break;
                    }
            }
            // The base update runs after the state logic, so velocities and positions set above
            // take effect this frame.
            base.Update(elapsedTimeMilliseconds);

            // Fades the cannon glow and clears this frame's glow requests. It must run after the
            // states have had the chance to request glow.
            updateCannonReflectOverlays();

            {
                // The floor level starts at the room bottom. A leg ray's hit replaces it only if
                // the hit lies inside the room horizontally, below the room's vertical center, and
                // no lower than the current level. The result is the higher of the valid hits
                // under the two legs.
                float yLevelTop = BossRoom_MaxY;

                rayL.FindCollision(hb_legBG_Position, new Vector2(0, 1), false, false, true, -1, ReflectType.Unreflectable);
                rayR.FindCollision(hb_legFG_Position, new Vector2(0, 1), false, false, true, -1, ReflectType.Unreflectable);
                if (rayL.EndPoint.X > BossRoom_MinX && rayL.EndPoint.X < BossRoom_MaxX && rayL.EndPoint.Y > BossRoom_CenterY && rayL.EndPoint.Y <= yLevelTop)
                    yLevelTop = rayL.EndPoint.Y;
                if (rayR.EndPoint.X > BossRoom_MinX && rayR.EndPoint.X < BossRoom_MaxX && rayR.EndPoint.Y > BossRoom_CenterY && rayR.EndPoint.Y <= yLevelTop)
                    yLevelTop = rayR.EndPoint.Y;

                // If the bottom edge is below that level, the boss is placed so its bottom sits on
                // it, with a small downward velocity of 2, and marked as on the ground. Parked
                // positions at Y -9999 never meet this test.
                if (MaxY > yLevelTop)
                {
                    center.Y = yLevelTop - Height / 2;
                    velocity.Y = 2;
                    onGround = true;
                }

                // Every shudder, recoil and landing squash written to bodyOffset decays 10% per
                // frame here, scaled by TimeSpeed.
                bodyOffset = Microsoft.Xna.Framework.Vector2.Lerp(bodyOffset, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }

            // Picks cannon sprite frames from the final aim vectors for this frame.
            animateCannons();

            // The reticle animation steps one frame every 62 ms through frames 0, 1 and 2, then
            // wraps back to 0.
            reticleAnimTimer += elapsedTimeMilliseconds;
            if (reticleAnimTimer >= 62)
            {
                reticleAnimFrameX++;
                reticleAnimTimer = 0;
            }
            if (reticleAnimFrameX < 0 || reticleAnimFrameX > 2)
                reticleAnimFrameX = 0;
            // Shrinks the scale toward 4 and raises alpha toward 255 each frame, which produces
            // the fade-in after TakeOff places the reticle.
            reticleScale = (int)Microsoft.Xna.Framework.MathHelper.Clamp(reticleScale - 0.05f * MIRIZOTimeEngine.TimeSpeed, 4.00f, 12.00f);
            reticleAlpha = (int)Microsoft.Xna.Framework.MathHelper.Clamp(reticleAlpha + 20.00f * MIRIZOTimeEngine.TimeSpeed, 0, 255);

            // The hitboxes move last, after all pose changes. The nose, body and legs use the
            // undistorted bodyPosition and leg positions. The body cannon uses bodyCannonPosition,
            // which includes the shudder and recoil offsets.
            hb_nose.Teleport(hb_nose_Position);
            hb_body.Teleport(hb_body_Position);
            hb_frontCannon.Teleport(hb_frontCannon_Position);
            hb_legBG.Teleport(hb_legBG_Position);
            hb_legFG.Teleport(hb_legFG_Position);
            hb_bodyCannon.Teleport(bodyCannonPosition);
        }
        /// <summary>
        /// Glow requests last one frame. Alpha eases toward 255 at 20% per frame while a cannon is
        /// glowing, and toward 0 at 40% per frame otherwise, so the glow fades out faster than it
        /// builds. Each flag is then cleared, so a state must set it on every frame it wants glow.
        /// </summary>
        void updateCannonReflectOverlays()
        {
            if (cannonF_isGlowing)
                cannonF_reflectAlpha = Microsoft.Xna.Framework.MathHelper.Lerp(cannonF_reflectAlpha, 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);
            else
                cannonF_reflectAlpha = Microsoft.Xna.Framework.MathHelper.Lerp(cannonF_reflectAlpha, 000, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            cannonF_isGlowing = false;
            if (cannonB_isGlowing)
                cannonB_reflectAlpha = Microsoft.Xna.Framework.MathHelper.Lerp(cannonB_reflectAlpha, 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);
            else
                cannonB_reflectAlpha = Microsoft.Xna.Framework.MathHelper.Lerp(cannonB_reflectAlpha, 000, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            cannonB_isGlowing = false;
        }
        /// <summary>
        /// Clears every reflect colour first, whether or not the reflect counts. Only a hit during
        /// the Rush charge, with a direction that MIRIZODifficultyEngine.IsReflectAccurate accepts
        /// against the body cannon's shot direction, sends the boss into Reflected.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            ReflectType = ReflectType.Unreflectable;
            hb_nose.ReflectType = ReflectType.Unreflectable;
            hb_bodyCannon.ReflectType = ReflectType.Unreflectable;

            // Outside Rush phase 2, or with an inaccurate direction, the method returns without
            // calling the base class.
            if (BossState != BlastJumperState.Rush || attackPhase != 2)
                return;
            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.SafeNormalize(bodyCannon_ShotDirection)))
                return;

            // Adds five lag frames on a successful reflect. The charge is then reversed at 30
            // units per update before the state switches, and the setter resets the phase
            // counters.
            GameState_Playing.GetInstance().AddLagFrames(5);
            if (isFacingRight)
                velocity.X = -30;
            else
                velocity.X = 30;
            BossState = BlastJumperState.Reflected;
            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Plays the hit sound, then lets the base class apply the damage.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Blast Jumper Get Hit", Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        /// <summary>
        /// Spawns the outro entity at the boss's center and velocity, and passes it the room,
        /// facing and final pose so it continues from what was last drawn. It then silences the
        /// charge loop and dismisses enemy bullets before the base death runs.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            B_BlastJumper_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_BlastJumper_Outro>(Center, Velocity);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            outro.IsFacingRight = isFacingRight;
            outro.SetOutroParameters(bodyOffset, cannonBack_rotationRad, cannonBack_animFrameX, cannonFront_rotationRad, cannonFront_animFrameX);

            loopingCue_chargeNoise.Volume = 0;

            Boss.DismissEnemyBullets();
            // The giant burst of death bullets, fired 256 units above center, only happens when
            // the player caused the death.
            if (killedByPlayer)
                fireDeathBullets(DeathBulletStyle.GiantBurst, Bleed_II.ReflectType.Unreflectable, new Vector2(Center.X, Center.Y - 256));

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Facing flag. It drives transformVector, the sprite flip, the walk leg ranges and which
        /// side each attack aims or travels toward.
        /// </summary>
        bool isFacingRight;
        /// <summary>
        /// One-frame glow requests, cleared every Update by updateCannonReflectOverlays.
        /// </summary>
        bool cannonF_isGlowing, cannonB_isGlowing;
        /// <summary>
        /// Current glow alpha for each cannon overlay, eased between 0 and 255 and read by Draw.
        /// </summary>
        float cannonF_reflectAlpha, cannonB_reflectAlpha;
        /// <summary>
        /// World X the walk helper heads for. TakeOff also uses it as the drop column, and Hover
        /// uses it to choose a direction.
        /// </summary>
        float targetPositionX;
        /// <summary>
        /// Colour of the body cannon's big shot. It stays Unreflectable except between the BigShot
        /// colour pick and the shot.
        /// </summary>
        ReflectType bodyCannonColour = ReflectType.Unreflectable;

        /// <summary>
        /// Milliseconds spent in the current phase. It can start negative (Initialize) or at 1 (the
        /// one-shot sound guards).
        /// </summary>
        float attackTimer;
        /// <summary>
        /// Step index inside the current state, advanced by each branch and reset by the BossState
        /// setter.
        /// </summary>
        int attackPhase;
        /// <summary>
        /// Set by SetBossRoomDimensions when a solid tile sits over the arena. It keeps TakeOff's
        /// rain from starting above the room top.
        /// </summary>
        bool bossArenaClosedRoof;

        /// <summary>
        /// Which cannon fires next. Most attacks flip it after every shot.
        /// </summary>
        bool fireFromFGCannon = true;
        /// <summary>
        /// Reticle animation frame, kept in 0..2 by Update.
        /// </summary>
        int reticleAnimFrameX;
        float reticleAnimTimer;

        /// <summary>
        /// Reused per state: bullets left in the volley during Idle, and the colour cycle count
        /// during Hover.
        /// </summary>
        int shotCounter;
        /// <summary>
        /// Per-state shot clock. Idle uses it as a signed countdown; the other attacks count it up
        /// toward an interval.
        /// </summary>
        float shotTimer;
        /// <summary>
        /// Walk cycle step: 0 lifts a foot, 1 through 99 swing it, 100 holds it raised, and
        /// anything above 100 slams it down.
        /// </summary>
        int walkPhase;
        /// <summary>
        /// Times the pre-slam hold and the post-slam rest. It is zeroed on every swing frame.
        /// </summary>
        float walkTimer;
        /// <summary>
        /// Which leg is stepping: true for the foreground leg, false for the background one.
        /// </summary>
        bool stepWithFrontFoot;
        /// <summary>
        /// Shutter frame from 0 (closed) to 4 (open). Draw only shows the body cannon while it is
        /// above 0.
        /// </summary>
        int shutterAnimFrameX;
        /// <summary>
        /// Cannon sprite frames chosen each frame by animateCannons and handed to the outro on
        /// death.
        /// </summary>
        int cannonFront_animFrameX, cannonBack_animFrameX;
        /// <summary>
        /// How far the body cannon slides out, 152 units.
        /// </summary>
        const float bodyCannonExtrusion_Max = 8 * 19;
        /// <summary>
        /// Current slide of the body cannon, subtracted along the facing axis in
        /// bodyCannonPosition.
        /// </summary>
        float bodyCannonExtrusion = 0;
        Vector2
            cannonFront_aimVector = Vector2.Zero, cannonBack_aimVector = Vector2.Zero,
            legBG_Position = Vector2.Zero, legFG_Position = Vector2.Zero, bodyPosition = Vector2.Zero,
            bodyOffset = Vector2.Zero;

        /// <summary>
        /// Where the Rush warning particle appears: a fixed offset from the body hitbox center,
        /// mirrored by the facing.
        /// </summary>
        Vector2 reflectWarning_particleLocation => hb_body.Center + new Vector2(-25 * 1, -3) * 4 * transformVector;
        /// <summary>
        /// Rotation used when drawing the front cannon, derived from its aim vector.
        /// </summary>
        float cannonFront_rotationRad =>                  MIRIZOUtility.Vector2ToRadians(cannonFront_aimVector);
        /// <summary>
        /// Muzzle points sit 256 units along the normalised aim from each cannon's pivot, so
        /// bullets leave from the barrel tip at any angle.
        /// </summary>
        Vector2 cannonFront_MuzzlePosition => cannonFront_CannonPosition + (MIRIZOUtility.SafeNormalize(cannonFront_aimVector) * 256);
        float cannonBack_rotationRad =>                   MIRIZOUtility.Vector2ToRadians(cannonBack_aimVector);
        Vector2 cannonBack_MuzzlePosition => cannonBack_CannonPosition + (MIRIZOUtility.SafeNormalize(cannonBack_aimVector) * 256);

        /// <summary>
        /// Picks a sprite column for each cannon. Frame 1 is used when the normalised aim is within
        /// about 41 degrees of straight up or down (|dot with up| ≥ 0.75). Otherwise frame 0 or 2
        /// is used, depending on whether the aim's X points toward or away from the facing side.
        /// </summary>
        void animateCannons()
        {
            float dotProduct = 0;

            // For example, Hover's (0,1) gives a dot of -1 and frame 1. Idle aiming flat at a
            // player gives a dot near 0, so the frame depends on the X sign.
            dotProduct = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.SafeNormalize(cannonFront_aimVector));
            if (System.Math.Abs(dotProduct) >= 0.75f)
                cannonFront_animFrameX = 1;
            else if (cannonFront_aimVector.X > 0)
            {
                // Facing right with a +X aim gives frame 0; facing left with a +X aim gives frame
                // 2. The else branch mirrors this for a -X aim, so the frame tracks the aim
                // relative to the mirrored sprite.
                if (isFacingRight)
                    cannonFront_animFrameX = 0;
                else
                    cannonFront_animFrameX = 2;
            }
            else
            {
                if (isFacingRight)
                    cannonFront_animFrameX = 2;
                else
                    cannonFront_animFrameX = 0;
            }

            dotProduct = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.SafeNormalize(cannonBack_aimVector));
            if (System.Math.Abs(dotProduct) >= 0.75f)
                cannonBack_animFrameX = 1;
            else if (cannonBack_aimVector.X > 0)
            {
                if (isFacingRight)
                    cannonBack_animFrameX = 0;
                else
                    cannonBack_animFrameX = 2;
            }
            else
            {
                if (isFacingRight)
                    cannonBack_animFrameX = 2;
                else
                    cannonBack_animFrameX = 0;
            }
        }

        /// <summary>
        /// Eases the body and both legs 15% of the way to their default pose per frame. It is only
        /// used when the walk helper reports arrival.
        /// </summary>
        void behaviour_TransitionToDefaultPose()
        {
            bodyPosition = Vector2.Lerp(bodyPosition, bodyPosition_Default, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            legBG_Position = Vector2.Lerp(legBG_Position, legBG_Position_Default, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            legFG_Position = Vector2.Lerp(legFG_Position, legFG_Position_Default, 0.15f * MIRIZOTimeEngine.TimeSpeed);
        }
        /// <summary>
        /// Horizontal ranges for the background and foreground legs, each 128 units wide. They are
        /// mirrored by the facing; for example, facing right, the background leg spans Center.X +
        /// 32 to Center.X + 160.
        /// </summary>
        float WALK_LEG_BG_MIN_X =>          isFacingRight ? Center.X + 4 * 8       : Center.X - 20 * 8;
        float WALK_LEG_BG_MAX_X =>          isFacingRight ? Center.X + 20 * 8       : Center.X - 4 * 8;
        float WALK_LEG_FG_MIN_X =>          isFacingRight ? Center.X - 20 * 8       : Center.X + 4 * 8;
        float WALK_LEG_FG_MAX_X =>          isFacingRight ? Center.X - 4 * 8       : Center.X + 20 * 8;
        /// <summary>
        /// Vertical leg range. The minimum is the raised height, 160 units above Center.Y. The
        /// maximum is the planted height, 56 units above.
        /// </summary>
        float WALK_LEG_MIN_Y => Center.Y - 20 * 8;
        float WALK_LEG_MAX_Y => Center.Y - 7 * 8;
        
        /// <summary>
        /// Moves the boss toward targetX with a four-stage step cycle (lift, swing, hold, slam)
        /// driven by walkPhase. It returns true only when a front-foot step would begin within
        /// STOP_WITHIN_UNITS_OF_TARGET of the target. Every other call returns false after
        /// repositioning the legs and body. It must be called once per frame by a state that wants
        /// the boss to walk.
        /// </summary>
        bool behaviour_WalkToPosition(float targetX, float elapsedTimeMilliseconds)
        {
            // In the air there is no walking. The pose resets and the cycle restarts from a fresh
            // lift once the boss lands.
            if (!OnGround)
            {
                legBG_Position = legBG_Position_Default;
                legFG_Position = legFG_Position_Default;
                bodyPosition = bodyPosition_Default;
                walkPhase = 0;

                return false;
            }

            // The target is clamped to the room walls, not the preferred band, so callers can pass
            // any X.
            targetX = Microsoft.Xna.Framework.MathHelper.Clamp(targetX, BossRoom_MinX, BossRoom_MaxX);

            // Despite its name, walkingLeft is true when the target lies ahead on the facing side
            // or exactly level with the boss. It is false when the target is behind. The movement
            // code below moves along the facing when it is true.
            bool walkingLeft = true;
            if ((isFacingRight && targetX < center.X) || (!isFacingRight && targetX > center.X))
                walkingLeft = false;

            if (walkPhase == 0) // Step with a foot (can't step with one foot for long, or it'll look too odd).
            {
                // If the foreground leg is already at the forward end of its range, the background
                // leg steps instead, so one leg is never stretched twice.
                if ((isFacingRight && legFG_Position.X >= WALK_LEG_FG_MAX_X) || (!isFacingRight && legFG_Position.X <= WALK_LEG_FG_MIN_X))
                    stepWithFrontFoot = false;
                else
                    stepWithFrontFoot = true;

                // Both feet are planted at the start of each step.
                legBG_Position.Y = WALK_LEG_MAX_Y;
                legFG_Position.Y = WALK_LEG_MAX_Y;

                // The arrival check only happens at the start of a front-foot step. If the
                // background leg is due, one more step is taken even inside the stop distance.
                if (stepWithFrontFoot && System.Math.Abs(center.X - targetX) < STOP_WITHIN_UNITS_OF_TARGET)
                {
                    behaviour_TransitionToDefaultPose();
                    return true;
                }

                // Puts the two legs at opposite ends of their ranges, so the stepping leg has its
                // whole range to swing through.
                if (stepWithFrontFoot)
                {
                    if (isFacingRight)
                    {
                        legBG_Position.X = WALK_LEG_BG_MAX_X;
                        legFG_Position.X = WALK_LEG_FG_MIN_X;
                    }
                    else
                    {
                        legBG_Position.X = WALK_LEG_BG_MIN_X;
                        legFG_Position.X = WALK_LEG_FG_MAX_X;
                    }
                }
                else
                {
                    if (isFacingRight)
                    {
                        legBG_Position.X = WALK_LEG_BG_MIN_X;
                        legFG_Position.X = WALK_LEG_FG_MAX_X;
                    }
                    else
                    {
                        legBG_Position.X = WALK_LEG_BG_MAX_X;
                        legFG_Position.X = WALK_LEG_FG_MIN_X;
                    }
                }

                // When moving backward, the other leg is marked as stepping. The swing then starts
                // from the leg already placed at the far end for the reverse direction.
                if (!walkingLeft)
                    stepWithFrontFoot = !stepWithFrontFoot;

                MIRIZOAudioEngine.PlaySound("Blast Jumper Leg Up", Center);
                walkPhase++;
            }
            else if (walkPhase <= 99)
            {
                walkTimer = 0;

                // Moves the body by the difficulty's walk speed per frame, negated when moving
                // backward and mirrored by the facing.
                float walkSpeedX = MIRIZODifficultyEngine.GetValue(_walkSpeed);
                if (!walkingLeft)
                    walkSpeedX *= -1;
                if (isFacingRight)
                    center.X += walkSpeedX * MIRIZOTimeEngine.TimeSpeed;
                else
                    center.X -= walkSpeedX * MIRIZOTimeEngine.TimeSpeed;

                // The stepping leg travels at twice the body speed, so it outpaces the body and
                // swings across its range.
                if (stepWithFrontFoot)
                {
                    if (isFacingRight)
                        legFG_Position.X += (walkSpeedX * 2.00f) * MIRIZOTimeEngine.TimeSpeed;
                    else
                        legFG_Position.X -= (walkSpeedX * 2.00f) * MIRIZOTimeEngine.TimeSpeed;
                    // The foot rises by 15% of its distance to the raised height, capped at 9
                    // units per frame and never moving down. From planted (104 units below raised)
                    // the cap applies, because 15% would be 15.6.
                    legFG_Position.Y += Microsoft.Xna.Framework.MathHelper.Clamp(Microsoft.Xna.Framework.MathHelper.Lerp(legFG_Position.Y, WALK_LEG_MIN_Y, 0.15f) - legFG_Position.Y, -(FOOT_RAISE_SPEED * 1.00f), 0) * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    if (isFacingRight)
                        legBG_Position.X += (walkSpeedX * 2.00f) * MIRIZOTimeEngine.TimeSpeed;
                    else
                        legBG_Position.X -= (walkSpeedX * 2.00f) * MIRIZOTimeEngine.TimeSpeed;
                    legBG_Position.Y += Microsoft.Xna.Framework.MathHelper.Clamp(Microsoft.Xna.Framework.MathHelper.Lerp(legBG_Position.Y, WALK_LEG_MIN_Y, 0.15f) - legBG_Position.Y, -(FOOT_RAISE_SPEED * 1.00f), 0) * MIRIZOTimeEngine.TimeSpeed;
                }

                // The swing ends when the stepping leg reaches the end of its range in the
                // direction of travel. walkPhase then jumps to 100 to hold the foot up.
                if (stepWithFrontFoot)
                {
                    if (walkingLeft)
                    {
                        if ((isFacingRight && legFG_Position.X >= WALK_LEG_FG_MAX_X) || (!isFacingRight && legFG_Position.X <= WALK_LEG_FG_MIN_X))
                            walkPhase = 100;
                    }
                    else
                    {
                        if ((isFacingRight && legFG_Position.X <= WALK_LEG_FG_MIN_X) || (!isFacingRight && legFG_Position.X >= WALK_LEG_FG_MAX_X))
                            walkPhase = 100;
                    }
                }
                else
                {
                    if (walkingLeft)
                    {
                        if ((isFacingRight && legBG_Position.X >= WALK_LEG_BG_MAX_X) || (!isFacingRight && legBG_Position.X <= WALK_LEG_BG_MIN_X))
                            walkPhase = 100;
                    }
                    else
                    {
                        if ((isFacingRight && legBG_Position.X <= WALK_LEG_BG_MIN_X) || (!isFacingRight && legBG_Position.X >= WALK_LEG_BG_MAX_X))
                            walkPhase = 100;
                    }
                }
            }
            else if (walkPhase == 100)
            {
                // During the hold the raised foot keeps climbing. After PRE_SLAM_PAUSE_TIME the
                // slam begins.
                if (stepWithFrontFoot)
                    legFG_Position.Y += Microsoft.Xna.Framework.MathHelper.Clamp(Microsoft.Xna.Framework.MathHelper.Lerp(legFG_Position.Y, WALK_LEG_MIN_Y, 0.15f) - legFG_Position.Y, -(FOOT_RAISE_SPEED * 1), 0) * MIRIZOTimeEngine.TimeSpeed;
                else
                    legBG_Position.Y += Microsoft.Xna.Framework.MathHelper.Clamp(Microsoft.Xna.Framework.MathHelper.Lerp(legBG_Position.Y, WALK_LEG_MIN_Y, 0.15f) - legBG_Position.Y, -(FOOT_RAISE_SPEED * 1), 0) * MIRIZOTimeEngine.TimeSpeed;

                walkTimer += elapsedTimeMilliseconds;
                if (walkTimer >= PRE_SLAM_PAUSE_TIME)
                {
                    walkTimer = 0;
                    walkPhase++;
                }
            }
            else
            {
                // The slam drops both legs 40 units per frame, clamped to the leg range.
                // wasFrontFootDown records which foot was planted before the drop, so the dust
                // appears under the foot that was raised.
                if (legBG_Position.Y < WALK_LEG_MAX_Y || legFG_Position.Y < WALK_LEG_MAX_Y)
                {
                    bool wasFrontFootDown = true;
                    if (legFG_Position.Y < WALK_LEG_MAX_Y)
                        wasFrontFootDown = false;

                    legBG_Position.Y = Microsoft.Xna.Framework.MathHelper.Clamp(legBG_Position.Y + 40.00f * MIRIZOTimeEngine.TimeSpeed, WALK_LEG_MIN_Y, WALK_LEG_MAX_Y);
                    legFG_Position.Y = Microsoft.Xna.Framework.MathHelper.Clamp(legFG_Position.Y + 40.00f * MIRIZOTimeEngine.TimeSpeed, WALK_LEG_MIN_Y, WALK_LEG_MAX_Y);

                    // The footstep sound, a small camera shake and dust only happen on the frame
                    // both feet first reach the planted height.
                    if (legBG_Position.Y >= WALK_LEG_MAX_Y && legFG_Position.Y >= WALK_LEG_MAX_Y)
                    {
                        MIRIZOAudioEngine.PlaySound("Blast Jumper Footstep", Center, onlyOneInstanceAllowed: true);
                        Game1.Camera.Shake(24, 0.925f);
                        if (wasFrontFootDown)
                        {
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(-4, 13) * 8, new Vector2(-9, 0));
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(-1, 13) * 8, new Vector2(-3, 0), false);
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(1, 13) * 8, new Vector2(4, 0), false);
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legBG_Position + new Vector2(4, 13) * 8, new Vector2(8, 0));
                        }
                        else
                        {
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(-4, 13) * 8, new Vector2(-9, 0));
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(-1, 13) * 8, new Vector2(-3, 0), false);
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(1, 13) * 8, new Vector2(4, 0), false);
                            MIRIZOParticleEngine.GetInstance().Make_DustCloud(legFG_Position + new Vector2(4, 13) * 8, new Vector2(8, 0));
                        }
                    }
                }

                // The rest timer keeps running after the feet land. After POST_SLAM_PAUSE_TIME the
                // cycle returns to a new lift.
                walkTimer += elapsedTimeMilliseconds;
                if (walkTimer >= POST_SLAM_PAUSE_TIME)
                {
                    walkTimer = 0;
                    walkPhase = 0;
                }
            }

            // teleportDirection is +1 when the boss moves right in world space and -1 when it
            // moves left.
            int teleportDirection = 1;
            if (((isFacingRight && !walkingLeft) || (!isFacingRight && walkingLeft)))
                teleportDirection *= -1;

            // Stops the body 10 units short of the target instead of passing it. The planted leg
            // is shifted back by one frame of walk speed to match, and the next phase-0 check then
            // sees the boss inside the stop distance.
            if (teleportDirection > 0 && center.X > targetX - 10)
            {
                center.X = targetX - 10;
                float walkSpeedX = MIRIZODifficultyEngine.GetValue(_walkSpeed);
                if (!walkingLeft)
                    walkSpeedX *= -1;
                if (stepWithFrontFoot)
                {
                    if (isFacingRight)
                        legBG_Position.X -= (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                    else
                        legBG_Position.X += (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    if (isFacingRight)
                        legFG_Position.X -= (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                    else
                        legFG_Position.X += (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                }
            }
            if (teleportDirection < 0 && center.X < targetX + 10)
            {
                center.X = targetX + 10;
                float walkSpeedX = MIRIZODifficultyEngine.GetValue(_walkSpeed);
                if (!walkingLeft)
                    walkSpeedX *= -1;
                if (stepWithFrontFoot)
                {
                    if (isFacingRight)
                        legBG_Position.X -= (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                    else
                        legBG_Position.X += (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    if (isFacingRight)
                        legFG_Position.X -= (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                    else
                        legFG_Position.X += (walkSpeedX * 1) * MIRIZOTimeEngine.TimeSpeed;
                }
            }

            // After all movement, the legs are clamped into their ranges so none of the
            // adjustments above can stretch a leg past its limit.
            legBG_Position.X = Microsoft.Xna.Framework.MathHelper.Clamp(legBG_Position.X, WALK_LEG_BG_MIN_X, WALK_LEG_BG_MAX_X);
            legFG_Position.X = Microsoft.Xna.Framework.MathHelper.Clamp(legFG_Position.X, WALK_LEG_FG_MIN_X, WALK_LEG_FG_MAX_X);
            // The body's X sits halfway between its default X and the midpoint of the two legs, so
            // it sways with the stride.
            bodyPosition.X = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition_Default.X, Microsoft.Xna.Framework.MathHelper.Lerp(legFG_Position.X, legBG_Position.X, 0.5f), 0.5f);

            // The body's Y eases 40% toward the average of Center.Y - 240 and (higher leg - 200).
            // Lifting a foot raises the body. With both feet planted at Center.Y - 56, the goal is
            // Center.Y - 248.
            bodyPosition.Y = Microsoft.Xna.Framework.MathHelper.Lerp(bodyPosition.Y, Microsoft.Xna.Framework.MathHelper.Lerp(Center.Y - 30 * 8, Microsoft.Xna.Framework.MathHelper.Min(legBG_Position.Y, legFG_Position.Y) - 25 * 8, 0.5f), 0.4f * MIRIZOTimeEngine.TimeSpeed);

            return false;
        }

        /// <summary>
        /// The drawn body adds flinch, shake and the decaying bodyOffset to the logical
        /// bodyPosition. Parts positioned from it, such as the cannons, shutter and body cannon,
        /// jitter with the body.
        /// </summary>
        Vector2 bodyDrawPosition => bodyPosition + FlinchVector + ShakeVector + bodyOffset;
        /// <summary>
        /// Each default offset is in sprite pixels, multiplied by 4 for the draw scale and mirrored
        /// by transformVector. For example, facing left, the background leg sits at Center + (-156,
        /// -56); facing right, at Center + (156, -56).
        /// </summary>
        Vector2 legBG_Position_Default =>           Center + new Vector2(-39, -14) * transformVector * 4;
        Vector2 legFG_Position_Default =>           Center + new Vector2(+33, -14) * transformVector * 4;
        Vector2 bodyPosition_Default =>             Center + new Vector2(-6, -62) * transformVector * 4;
        Vector2 shutterPosition =>                  bodyDrawPosition + new Vector2(-29, +2) * transformVector * 4;
        Vector2 coverPosition =>                    bodyDrawPosition + new Vector2(+13, -3) * transformVector * 4;
        /// <summary>
        /// The body cannon slides along the facing axis by its extrusion, given in world units
        /// without the ×4. At full slide it sits 168 units from the drawn body.
        /// </summary>
        Vector2 bodyCannonPosition =>               bodyDrawPosition + new Vector2(-16 - bodyCannonExtrusion, 0) * transformVector;
        Vector2 bodyCannon_MuzzlePosition =>        bodyCannonPosition + new Vector2(-96, +32) * transformVector;
        /// <summary>
        /// Facing left, the big shot goes along -X; facing right, along +X.
        /// </summary>
        Vector2 bodyCannon_ShotDirection =>         new Vector2(-1, 0) * transformVector;
        Vector2 cannonFront_CannonPosition =>       bodyDrawPosition + new Vector2(59, -15) * transformVector * 4;
        Vector2 cannonFront_CoverFGPosition =>      bodyDrawPosition + new Vector2(71, -15) * transformVector * 4;
        Vector2 cannonFront_CoverBGPosition =>      bodyDrawPosition + new Vector2(57, -15) * transformVector * 4;
        Vector2 cannonBack_CannonPosition =>        bodyDrawPosition + new Vector2(-45, -15) * transformVector * 4;
        Vector2 cannonBack_CoverFGPosition =>       bodyDrawPosition + new Vector2(-33, -15) * transformVector * 4;
        Vector2 cannonBack_CoverBGPosition =>       bodyDrawPosition + new Vector2(-47, -15) * transformVector * 4;
        /// <summary>
        /// The nose and body hitboxes use bodyPosition rather than the drawn position, so the
        /// shudder does not move them.
        /// </summary>
        Vector2 hb_nose_Position =>                 bodyPosition + new Vector2(-30, 8) * transformVector * 4;
        Vector2 hb_body_Position =>                 bodyPosition + new Vector2(+19, 1) * transformVector * 4;
        Vector2 hb_frontCannon_Position =>          cannonFront_CannonPosition + new Vector2(+4, 0) * transformVector * 4;
        Vector2 hb_legBG_Position =>                 legBG_Position + new Vector2(+6, +6) * transformVector * 4;
        Vector2 hb_legFG_Position =>                 legFG_Position + new Vector2(0, +6) * transformVector * 4;

        /// <summary>
        /// Mirrors X when facing right. Every mirrored offset and the horizontal sprite flip in
        /// Draw follow this one flag.
        /// </summary>
        Vector2 transformVector => isFacingRight ? new Vector2(-1, 1) : Vector2.One;
        /// <summary>
        /// Draws the reticle first, then the background cannon and leg tinted grey, the body, and
        /// the body cannon and cover while the shutter is open. After that come the shutter, the
        /// body's reflect overlay, and the foreground leg and cannon. All layer depths are 0, and
        /// sprites are flipped horizontally when facing right.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The reticle frame is read from a 96-pixel strip, centred on its position at the
            // current scale and alpha. At -9999 it is simply drawn far out of view.
            spriteBatch.Draw(spriteSheet, reticlePosition, new Rectangle(reticleAnimFrameX * 96, 408, 96, 96), new Color(255, 255, 255, reticleAlpha), 0, new Vector2(48, 48), reticleScale, SpriteEffects.None, 00000000000000000000000);

            spriteBatch.Draw(spriteSheet, cannonBack_CoverBGPosition, new Rectangle(0, 64, 70, 70), new Color(192, 192, 192), 0, new Vector2(35, 35), 4.00f, spriteEffects, 00000000000000000000000);
            // Cannon frames start 70 pixels in and step 66 pixels per frame; frame 2 reads from X
            // = 202. The overlay row just below it uses the eased glow alpha.
            spriteBatch.Draw(spriteSheet, cannonBack_CannonPosition, new Rectangle(64 + 6 + (cannonBack_animFrameX * 66), 064, 64 + 2, 96), new Color(192, 192, 192), cannonBack_rotationRad, new Vector2(33, 62), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, cannonBack_CannonPosition, new Rectangle(64 + 6 + (cannonBack_animFrameX * 66), 256, 64 + 2, 96), new Color(192, 192, 192, (int)cannonB_reflectAlpha), cannonBack_rotationRad, new Vector2(33, 62), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, cannonBack_CoverFGPosition, new Rectangle(0, 64 + 64 + 6, 70, 70), new Color(192, 192, 192), 0, new Vector2(35, 35), 4.00f, spriteEffects, 00000000000000000000000);

            spriteBatch.Draw(spriteSheet, legBG_Position, new Rectangle(268, 64, 62, 54), new Color(192, 192, 192), 0, new Vector2(31, 27), 4.00f, spriteEffects, 00000000000000000000000);
            // The reflect overlay rows are offset by ReflectTextureOffset times the sprite height
            // and tinted by ReflectColour. These come from the base class and show the current
            // ReflectType.
            spriteBatch.Draw(spriteSheet, legBG_Position, new Rectangle(268, 064 + 54 + ReflectTextureOffset * 54, 62, 54), ReflectColour, 0, new Vector2(31, 27), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, bodyDrawPosition, new Rectangle(342, 0, 134, 84), Color.White, 0, new Vector2(67, 42), 4.00f, spriteEffects, 00000000000000000000000);
            // The body cannon and its cover only appear while the shutter is at least partly open.
            // The cannon's overlay uses the body cannon hitbox's own reflect colour.
            if (shutterAnimFrameX > 0)
            {
                spriteBatch.Draw(spriteSheet, bodyCannonPosition, new Rectangle(0, 352, 80, 56), Color.White, 0, new Vector2(40, 28), 4.00f, spriteEffects, 00000000000000000000000);
                spriteBatch.Draw(spriteSheet, bodyCannonPosition, new Rectangle(080 + hb_bodyCannon.ReflectTextureOffset * 80, 352, 080, 56), hb_bodyCannon.ReflectColour, 0, new Vector2(40, 28), 4.00f, spriteEffects, 00000000000000000000000);
                spriteBatch.Draw(spriteSheet, coverPosition, new Rectangle(342, 252, 108, 84), Color.White, 0, new Vector2(54, 42), 4.00f, spriteEffects, 00000000000000000000000);
            }
            // The shutter frame selects a 64-pixel column, from closed at 0 to open at 4.
            spriteBatch.Draw(spriteSheet, shutterPosition, new Rectangle(shutterAnimFrameX * 064, 000, 64, 64), Color.White, 0, new Vector2(32, 32), 4.00f, spriteEffects, 00000000000000000000000);

            spriteBatch.Draw(spriteSheet, bodyDrawPosition, new Rectangle(342, 84 + ReflectTextureOffset * 84, 134, 84), ReflectColour, 0, new Vector2(67, 42), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, legFG_Position, new Rectangle(268, 226, 62 + 12, 54), Color.White, 0, new Vector2(37, 27), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, legFG_Position, new Rectangle(268, 280 + ReflectTextureOffset * 54, 62 + 12, 54), ReflectColour, 0, new Vector2(37, 27), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, cannonFront_CoverBGPosition, new Rectangle(0, 64, 70, 70), Color.White, 0, new Vector2(35, 35), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, cannonFront_CannonPosition, new Rectangle(64 + 6 + ((cannonFront_animFrameX) * 66), 064, 64 + 2, 96), Color.White, cannonFront_rotationRad, new Vector2(33, 62), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, cannonFront_CannonPosition, new Rectangle(64 + 6 + ((cannonFront_animFrameX) * 66), 160, 064 + 2, 96), new Color(255, 255, 255, (int)cannonF_reflectAlpha), cannonFront_rotationRad, new Vector2(33, 62), 4.00f, spriteEffects, 00000000000000000000000);
            spriteBatch.Draw(spriteSheet, cannonFront_CoverFGPosition, new Rectangle(0, 64 + 64 + 6, 70, 70), Color.White, 0, new Vector2(35, 35), 4.00f, spriteEffects, 00000000000000000000000);

            base.Draw(spriteBatch);

            // The six hitboxes are only drawn when the hitbox cheat flag is on, after the boss and
            // the base draw.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_nose.Draw(spriteBatch);
                hb_body.Draw(spriteBatch);
                hb_frontCannon.Draw(spriteBatch);
                hb_legBG.Draw(spriteBatch);
                hb_legFG.Draw(spriteBatch);
                hb_bodyCannon.Draw(spriteBatch);
            }
        } SpriteEffects spriteEffects => isFacingRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
    }
}
