/*
 * Two enemy types share one sprite sheet, and each is driven by a per-frame state machine. E_Kitty
 * sleeps until a player comes within sight or it is hit. It then alternates between timed idle
 * hops and pounces, becoming reflectable only while a pounce is charging or airborne.
 * E_Kitty_Hairball stays in place and cycles between a randomised cooldown, a glowing warning and
 * a hairball shot. Both classes keep attackPhase and attackTimer as shared per-state counters,
 * reset them whenever the state or phase changes, and spawn an E_Kitty_Outro when killed by a
 * player.
 */
namespace Bleed_II
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    /// <summary>
    /// Each Update advances one step of enemyState and attackPhase before calling base.Update, so
    /// the velocity set here is applied by the base class in the same frame.
    /// </summary>
    public class E_Kitty : Enemy
    {
        /// <summary>
        /// Inactive waits for a wake-up trigger, Idle loops waiting and hopping, and Pounce runs a
        /// four-phase lunge that returns to Idle.
        /// </summary>
        private enum KittehState
        {
            Inactive = 0,
            Idle = 1,
            Pounce = 2,
        }

        /// <summary>
        /// Initialize overwrites this with Inactive, so a spawned kitty always starts asleep.
        /// </summary>
        private KittehState enemyState = KittehState.Idle;
        /// <summary>
        /// The phase number means different things per state: Idle uses 0 to 2 and Pounce uses 0 to
        /// 3, and every transition sets it back to 0.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Counts down while Idle waits in phase 1, and counts up from 0 for every other timed
        /// phase.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Set to 500 ms after base.Update whenever the kitty is on a slope or wall, and drained by
        /// elapsed time, so a hop within about half a second of touching one becomes a high hop.
        /// </summary>
        private float highHopTimer;

        /// <summary>
        /// Each difficulty array holds one value per difficulty level, picked by
        /// MIRIZODifficultyEngine.GetValue; times are in milliseconds and speeds in units per
        /// frame.
        /// </summary>
        private int[] _idleTimeMin = { 250, 250, 175, 50 };
        private int[] _idleTimeMax = { 750, 750, 550, 250 };
        private int[] _idleHopWarning = { 400, 350, 250, 100 };
        private int[] _idleHopSpeedHorizontal = { 9, 9, 9, 9 };
        private int[] _chanceOfPounce = { 30, 30, 30, 30 };
        private int[] _pounceWarning = { 600, 550, 500, 400 };
        private int[] _pounceSpeedHorizontal = { 18, 18, 19, 20 }; // Speed at which kitty pounces forwards.
        /// <summary>
        /// Milliseconds the kitty skids on the ground after landing a pounce before it hops back
        /// into Idle.
        /// </summary>
        private int[] _pounceCooldown = { 600, 500, 450, 300 };

        public bool IsFacingRight = true;
        public ReflectType KittyColour;

        private int animFrameX;
        private int animFrameY;
        private float animTimer;

        public float SightRange = 1f;
        /// <summary>
        /// Only horizontal distance is compared with this. For example, a 1280-wide view at
        /// SightRange 1 gives a 640-unit wake-up radius.
        /// </summary>
        protected float SIGHT_RADIUS
        {
            get { return Game1.Camera.ViewArea.Width * 0.5f * SightRange; }
        }

        #region Enemy Data

        /// <summary>
        /// These stats are fixed per instance, while per-spawn state is reset in Initialize.
        /// </summary>
        public E_Kitty()
        {
            Width = 64;
            Height = 88;
            weight = 2;
            maxHealth = 12;
            damage = 10;
            knockback = 16;
            pointWorth = PointWorth_EnemyMajor;
        }
        public override int GetDrawOrder() { return 548; }

        #endregion
        #region Initialize

        /// <summary>
        /// Resets animation, facing, colour and state so a reused instance behaves like a fresh
        /// one. The body starts Unreflectable and only takes on KittyColour during a pounce.
        /// </summary>
        public override void Initialize()
        {
            animFrameX = 0;
            animFrameY = 0;
            animTimer = 0f;

            IsFacingRight = false;
            SightRange = 1f;

            ReflectType = ReflectType.Unreflectable;
            KittyColour = ReflectType.Purple;
            enemyState = KittehState.Inactive;
            attackPhase = 0;
            attackTimer = 0f;
            highHopTimer = 0f;

            base.Initialize();
        }

        #endregion
        #region Update

        /// <summary>
        /// OnGround is read before base.Update moves the body, so comparing it afterwards detects
        /// the frame of landing.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            bool grounded = OnGround;

            // Only the current state's branch runs each frame, so a state change takes effect on
            // the next Update.
            switch (enemyState)
            {
                case KittehState.Inactive: // Sleeping.
                    velocity.X = 0f;

                    // Animation.
                    if (OnGround)
                    {
                        animFrameY = 0;
                        animTimer += elapsedTimeMilliseconds;
                        // Grounded frames advance every 125 ms through columns 0 to 3 and wrap
                        // back to 0.
                        if (animTimer >= 125)
                        {
                            animFrameX++;
                            animTimer = 0;
                        }
                        if (animFrameX > 3 || animFrameX < 0) { animFrameX = 0; }
                    }
                    else
                    {
                        animFrameY = 1;
                        // The airborne column follows vertical speed: above 5 upward picks 0,
                        // above 5 downward picks 2, and anything in between picks 1.
                        if (Velocity.Y < -5)
                        {
                            animFrameX = 0;
                        }
                        else
                        {
                            if (Velocity.Y > 5)
                            {
                                animFrameX = 2;
                            }
                            else
                            {
                                animFrameX = 1;
                            }
                        }
                    }

                    // Wake up.
                    if (FlinchVector != Vector2.Zero ||
                        Math.Abs(Game1.Player.Center.X - Center.X) < SIGHT_RADIUS ||
                        (Game1.IsCoop && Math.Abs(Game1.PlayerTwo.Center.X - Center.X) < SIGHT_RADIUS))
                    {
                        // A hit, which is seen as a nonzero FlinchVector, or either player within
                        // SIGHT_RADIUS horizontally picks the nearest player as target and starts
                        // the Idle loop from phase 0.
                        GetNewPlayerTarget_Nearest();
                        enemyState = KittehState.Idle;
                        attackPhase = 0;
                        attackTimer = 0f;
                    }
                    break;

                #region Kitty Waiting.
                // Remains still, does little hops occasionally.
                // Idle, every so often, may pounce a player.
                case KittehState.Idle:
                    // If on the ground, face the closest player.
                    if (OnGround)
                    {
                        // Direction towards closest player.
                        if (PlayerTarget.Center.X > MaxX) { IsFacingRight = true; }
                        // Facing only changes when the target is fully past MaxX or MinX, so a
                        // target standing over the kitty leaves facing unchanged.
                        if (PlayerTarget.Center.X < MinX) { IsFacingRight = false; }

                        // Slow down.
                        velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    
                    // Phase 0: Start time until pounce check.
                    if (attackPhase == 0)
                    {
                        // Random.Next excludes its upper bound, so at the first difficulty level
                        // the wait is 250 to 749 ms.
                        attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleTimeMin), MIRIZODifficultyEngine.GetValue(_idleTimeMax));
                        attackPhase++;
                    }
                    // Phase 1: Wait until time until pounce check.
                    else if (attackPhase == 1)
                    {
                        // Animation when grounded.
                        if (OnGround)
                        {
                            animFrameY = 0;
                            animTimer += elapsedTimeMilliseconds;
                            if (animTimer >= 125)
                            {
                                animFrameX++;
                                animTimer = 0;
                            }
                            if (animFrameX > 3 || animFrameX < 0) { animFrameX = 0; }

                            // Hold onto a time length until pounce check.
                            attackTimer -= elapsedTimeMilliseconds;
                            // The wait only counts down while grounded. Once it runs out, either
                            // the pounce check switches to Pounce or phase 2 leads into a normal
                            // hop.
                            if (attackTimer <= 0f)
                            {
                                attackPhase++; // Move onto next phase.
                                attackTimer = 0f;
                                // Time to check if Kitty will pounce forwards?
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfPounce)))
                                {
                                    // Pounce starts again from phase 0 with a cleared timer, so
                                    // its own phase numbers are not mixed with Idle's.
                                    enemyState = KittehState.Pounce;
                                    attackPhase = 0;
                                    attackTimer = 0f;
                                }
                            }
                        }
                        // Animation when flying through air.
                        else
                        {
                            animFrameY = 1;
                            if (Velocity.Y < -5)
                            {
                                animFrameX = 0;
                            }
                            else
                            {
                                if (Velocity.Y > 5)
                                {
                                    animFrameX = 2;
                                }
                                else
                                {
                                    animFrameX = 1;
                                }
                            }
                        }
                    }
                    // Phase 2: Pure jump animation.
                    else
                    {
                        // Holds the crouch frame and counts up to _idleHopWarning before
                        // launching, which signals the hop to the player.
                        animFrameX = 3;
                        animFrameY = 1;
                        attackTimer += elapsedTimeMilliseconds;

                        // Time to preform the jump.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleHopWarning))
                        {
                            // Horizontal speed comes from _idleHopSpeedHorizontal and vertical
                            // speed is a random 11 to 14 upward, since Next(11, 15) excludes 15.
                            Vector2 jumpDirection = new Vector2((float)MIRIZODifficultyEngine.GetValue(_idleHopSpeedHorizontal), (float)-Game1.RandomNumber.Next(11, 15));

                            // Make it hop higher if scaling tiles.
                            if (highHopTimer > 0)
                            {
                                // During a high hop the 11 to 14 range always clamps to -14, so
                                // with the first difficulty value the hop becomes (6.75, -17.5):
                                // shorter and higher, for climbing.
                                jumpDirection.X = jumpDirection.X * 0.75f;
                                jumpDirection.Y = MathHelper.Clamp(jumpDirection.Y, -15f, -14f);
                                jumpDirection.Y = jumpDirection.Y * 1.25f;
                            }

                            // The speed is built pointing right and mirrored when facing left.
                            if (!IsFacingRight) { jumpDirection.X = jumpDirection.X * -1; }
                            Velocity = jumpDirection;

                            MIRIZOAudioEngine.PlaySound("Kitty Jump", Center);

                            // Returning to phase 0 draws a new random wait, so the kitty keeps
                            // hopping until a pounce check succeeds.
                            attackPhase = 0;
                            attackTimer = 0f;
                        }
                    }
                    break;
                #endregion
                #region Kitty Pounce.
                // Pounces intially towards player.
                case KittehState.Pounce:
                    // Phase 0: Prepare pounce.
                    if (attackPhase == 0)
                    {
                        // Shows the crouch frame, turns toward the target, stops all motion and
                        // becomes reflectable in KittyColour for the whole warning and flight.
                        animFrameX = 3;
                        animFrameY = 1;
                        if (PlayerTarget.Center.X > MaxX) { IsFacingRight = true; }
                        if (PlayerTarget.Center.X < MinX) { IsFacingRight = false; }

                        ReflectType = KittyColour;
                        Velocity = Vector2.Zero;

                        attackPhase++;
                        attackTimer = 0f;
                    }
                    // Phase 1: Pounce forwards horizontally.
                    else if (attackPhase == 1)
                    {
                        animFrameX = 3;
                        animFrameY = 1;
                        if (PlayerTarget.Center.X > MaxX) { IsFacingRight = true; }
                        if (PlayerTarget.Center.X < MinX) { IsFacingRight = false; }

                        attackTimer += elapsedTimeMilliseconds;
                        // Facing keeps tracking the target until the warning ends, so the pounce
                        // is aimed at launch time. It always launches 12 upward with the
                        // difficulty's horizontal speed.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_pounceWarning))
                        {
                            Vector2 pounceDirection = new Vector2((float)MIRIZODifficultyEngine.GetValue(_pounceSpeedHorizontal), -12f);
                            if (!IsFacingRight) { pounceDirection.X = pounceDirection.X * -1; }
                            Velocity = pounceDirection;

                            MIRIZOAudioEngine.PlaySound("Kitty Lunging Attack", Center);

                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    // Phase 2: Pounce is in motion.
                    else if (attackPhase == 2)
                    {
                        // Phase 2 lasts until the body touches ground, and only then does the
                        // kitty become unreflectable again.
                        if (OnGround)
                        {
                            ReflectType = ReflectType.Unreflectable;
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    // Phase 3: Pounce has landed.
                    else
                    {
                        // Skids to a stop slightly faster than the idle slowdown, 0.15 per frame
                        // scaled by TimeSpeed.
                        velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_pounceCooldown))
                        {
                            // The small upward velocity leaves Idle airborne, so its grounded
                            // countdown only resumes after landing.
                            velocity.Y = -8f; // Small hop after pounce
                            enemyState = KittehState.Idle;
                            attackPhase = 0;
                            attackTimer = 0f;
                        }
                    }
                    break;
                #endregion
            }

            // The body moves here, so OnSlope, OnWall and OnGround below reflect the position
            // after this frame's velocity.
            base.Update(elapsedTimeMilliseconds);

            // Reset highHopTimer.
            if (OnSlope || OnWall) { highHopTimer = 500; }
            // Refreshed to 500 every frame while touching a slope or wall, and counted down only
            // after contact ends.
            if (highHopTimer > 0f) { highHopTimer -= elapsedTimeMilliseconds; }

            // Play sound of landing.
            if (grounded != OnGround && OnGround)
            {
                // Plays only on the frame OnGround changes from false to true.
                Player.PlayEnvironmentalSound_Land(Center, 1f);
            }
        }

        /// <summary>
        /// Becomes unreflectable straight away in every case. Only a reflect during pounce flight,
        /// roughly aimed back along the current velocity, kills the kitty and reaches the base
        /// handler.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Remain not reflectable by player bullets.
            ReflectType = ReflectType.Unreflectable;

            // Return pounce back to sender (don't do during hop loop).
            if (enemyState != KittehState.Pounce) { return; }
            // Phase 2 is the airborne pounce. A reflect during the charge or the landing does
            // nothing further.
            if (attackPhase != 2) { return; }
            // Make sure the reflection is facing the correct way.
            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, (MIRIZOUtility.SafeNormalize(Velocity) * 1.5f))) { return; }

            // Kills the kitty as if by a player, so death bullets fire and an outro entity spawns
            // before the base reflect logic runs.
            die(true);

            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Kitty Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        /// <summary>
        /// A player kill fires a burst of KittyColour bullets and spawns an outro that jumps away
        /// from the target. Other deaths only play the sound and call base.die.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer) { fireDeathBullets(DeathBulletStyle.Burst, KittyColour); }

            if (killedByPlayer)
            {
                // Each axis takes a speed of 8 to 12, with the vertical part pointing upward.
                Vector2 jumpDirection = new Vector2(Game1.RandomNumber.Next(8, 13), -Game1.RandomNumber.Next(8, 13));
                // With the target to the right, X becomes negative, so the outro leaps away from
                // the player.
                if (PlayerTarget.Center.X > Center.X) { jumpDirection.X = jumpDirection.X * -1; }
                if (jumpDirection.X > 0) { IsFacingRight = false; } else { IsFacingRight = true; } // opposite direction, since jump
                // The outro takes over the corpse visuals with the same facing and colour, so the
                // bandana and colours carry over.
                E_Kitty_Outro kOut = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(Center, jumpDirection);
                kOut.IsFacingRight = IsFacingRight;
                kOut.KittyColour = KittyColour;
            }
            MIRIZOAudioEngine.PlaySound("Kitty Death", Center);

            base.die(killedByPlayer);
        }
        #endregion
        #region Highway Slam

        /// <summary>
        /// Removes the kitty by clearing alive directly rather than through die, so no death
        /// bullets, outro or point handling from die take place.
        /// </summary>
        public void StruckHighway()
        {
            MIRIZOAudioEngine.PlaySound("Kitty Get Hit", Center);
            MIRIZOAudioEngine.PlaySound("Kitty Corpse Die", Center);
            Game1.Camera.Shake(16f, 0.95f);
            E_Kitty_Outro.MakeDeathParticles(Center);
            alive = false;
        }

        #endregion
        #region Draw

        /// <summary>
        /// Adding FlinchVector shakes the sprite when hit without moving the collision body.
        /// </summary>
        private Vector2 drawCenter
        {
            get { return Center + FlinchVector; }
        }
        private SpriteEffects spriteEffects
        {
            get
            {
                if (IsFacingRight) { return SpriteEffects.None; }
                return SpriteEffects.FlipHorizontally;
            }
        }

        /// <summary>
        /// Picks one of three sprite layouts: a rotated lunge during pounce flight, a landing pose
        /// during the skid, or the animation grid for everything else. All are drawn at 4x scale.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (enemyState == KittehState.Pounce && attackPhase == 2) // Special fast pounce sprite!
            {
                // Rotated to the angle of Velocity, so the lunge sprite tilts along the arc. The
                // reflect-colour overlay after it is drawn without a reflect check, because
                // ReflectType is KittyColour during this phase.
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter,
                  new Rectangle(240, 396, 40, 62),
                  Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(20f, 31f), 4f,
                  spriteEffects,
                  0f);

                // Kitty Bandana!
                drawBandana(spriteBatch);

                // Reflect Color.
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter,
                  new Rectangle(240 + ReflectTextureOffset * 40, 458, 40, 62),
                  ReflectColour, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(20f, 31f), 4f,
                  spriteEffects,
                  0f);
            }
            else if (enemyState == KittehState.Pounce && attackPhase == 3) // Special landing sprite!
            {
                // The landing pose has no reflect overlay, because ReflectType is set back to
                // Unreflectable on the landing frame.
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter,
                  new Rectangle(192, 476, 48, 44),
                  Color.White, 0f, new Vector2(24f, 24f), 4f,
                  spriteEffects,
                  0f);

                // Kitty Bandana!
                drawBandana(spriteBatch);
            }
            else
            {
                // Columns are animFrameX times 40 and rows start at y 396, with animFrameY adding
                // 40. For example, frame (3,1) reads the 40x40 cell at (120,436).
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter,
                  new Rectangle(animFrameX * 40, 396 + animFrameY * 40, 40, 40),
                  Color.White, 0f, new Vector2(20f, 25f), 4f,
                  spriteEffects,
                  0f);

                // Kitty Bandana!
                drawBandana(spriteBatch);

                // Reflect Color.
                if (ReflectType != ReflectType.Unreflectable)
                {
                    // The overlay column is chosen by ReflectTextureOffset, starting at x 160 in
                    // the same row.
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                      drawCenter,
                      new Rectangle(160 + ReflectTextureOffset * 40, 396, 40, 40),
                      ReflectColour, 0f, new Vector2(20f, 25f), 4f,
                      spriteEffects,
                      0f);
                }
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Only purple kitties wear the bandana. It picks the sprite matching the current body
        /// pose, so it must be drawn right after the body in the same state.
        /// </summary>
        private void drawBandana(SpriteBatch spriteBatch)
        {
            if (KittyColour != ReflectType.Purple) { return; }

            if (enemyState == KittehState.Pounce && attackPhase == 2)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter,
                  new Rectangle(660, 498, 40, 28),
                  Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(20f, 23f), 4f,
                  spriteEffects,
                  0f);
            }
            else if (enemyState == KittehState.Pounce && attackPhase == 3)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter,
                  new Rectangle(300, 854, 34, 44),
                  Color.White, 0f, new Vector2(17f, 24f), 4f,
                  spriteEffects,
                  0f);
            }
            else if (animFrameY == 0)
            {
                // The (0,-10) source-pixel offset is multiplied by the 4x scale, putting the
                // bandana 40 units above drawCenter on the head.
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter + (new Vector2(0, -10) * 4),
                  new Rectangle(776 + animFrameX * 40, 444, 40, 16),
                  Color.White, 0f, new Vector2(20f, 8f), 4f,
                  spriteEffects,
                  0f);
            }
            else
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter + (new Vector2(0, -10) * 4),
                  new Rectangle(368 + animFrameX * 40, 740, 40, 16),
                  Color.White, 0f, new Vector2(20f, 8f), 4f,
                  spriteEffects,
                  0f);
            }

        }

        #endregion
    }

    /// <summary>
    /// A stationary kitty that fires hairballs on a timer and is reflectable only during its 250 ms
    /// warning glow. Its death path matches E_Kitty's, minus the pounce logic.
    /// </summary>
    public class E_Kitty_Hairball : Enemy
    {
        private bool isFacingRight = true;
        private ReflectType kittyColour;

        /// <summary>
        /// The base wait between shots for each difficulty level, in milliseconds, before
        /// COOLDOWN_VARIANCE is applied.
        /// </summary>
        private int[] _hairballCooldown = { 1200, 900, 750, 600 };
        /// <summary>
        /// The cooldown is shifted by a random amount from -200 to 199 ms, since Random.Next
        /// excludes its upper bound.
        /// </summary>
        private int COOLDOWN_VARIANCE
        {
            get { return 200; }
        }
        /// <summary>
        /// Milliseconds between the cough warning and the shot, during which the kitty glows and
        /// can be reflected.
        /// </summary>
        private int GLOW_WARNING_TIME
        {
            get { return 250; }
        }

        /// <summary>
        /// Phase 0 rolls a cooldown, 1 waits, 2 glows, and 3 plays the firing animation before
        /// looping back to 0.
        /// </summary>
        private int attackPhase = 0;
        private float attackTimer = 0f;

        private int animFrameX;
        private int animFrameY;
        private float animTimer;

        #region Enemy Data

        public E_Kitty_Hairball()
        {
            Width = 64;
            Height = 88;
            weight = 2;
            maxHealth = 12;
            damage = 10;
            knockback = 16;

            // Updates even when it might otherwise be skipped, so its fire timer keeps running.
            alwaysUpdate = true;
            collidesWithPassThruTiles = true;
            pointWorth = PointWorth_EnemyMajor;
        }

        /// <summary>
        /// Initialize overwrites both fields, so values set here only last if this is called after
        /// Initialize.
        /// </summary>
        public void SetParameters(bool isFacingRight, ReflectType kittyColour)
        {
            this.isFacingRight = isFacingRight;
            this.kittyColour = kittyColour;
        }

        #endregion
        #region Initialize

        public override void Initialize()
        {
            isFacingRight = true;
            kittyColour = ReflectType.Purple;

            animFrameX = 0;
            animFrameY = 0;
            animTimer = 0f;

            // Starts in the waiting phase with a random partial cooldown, so the first shot comes
            // sooner and several kittens fire at different times.
            attackPhase = 1; // Just wait a random cooldown before attack.
            // At the first difficulty level the first wait is 0 to 1199 ms.
            attackTimer = Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_hairballCooldown));

            base.Initialize();
        }

        #endregion
        #region Update

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Random cooldown.
            if (attackPhase == 0)
            {
                animFrameX = 0;
                animFrameY = 0;

                // For example, a 1200 ms base cooldown becomes 1000 to 1399 ms.
                attackTimer = MIRIZODifficultyEngine.GetValue(_hairballCooldown);
                attackTimer += Game1.RandomNumber.Next(-COOLDOWN_VARIANCE, COOLDOWN_VARIANCE);
                attackPhase++;
            }
            // Hold cooldown.
            else if (attackPhase == 1)
            {
                animFrameY = 0;
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 125)
                {
                    animFrameX++;
                    animTimer = 0;
                }
                if (animFrameX > 3 || animFrameX < 0) { animFrameX = 0; }

                attackTimer = attackTimer - elapsedTimeMilliseconds;
                if (attackTimer <= 0)
                {
                    // The warning sound and the switch to KittyColour happen together, so the glow
                    // window starts in the frame the cooldown expires.
                    MIRIZOAudioEngine.PlaySound("Kitty Cough Warning", Center);
                    ReflectType = kittyColour;
                    attackTimer = 0;
                    attackPhase++;
                }
            }
            // Glow, then fire.
            else if (attackPhase == 2)
            {
                animFrameX = 3;
                animFrameY = 1;

                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= GLOW_WARNING_TIME)
                {
                    // Rotating straight up by 20 degrees and scaling by 22 gives about (7.52,
                    // -20.68), a steep shot forward and upward.
                    Vector2 fireDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians((float)20))) * 22;
                    if (!isFacingRight) { fireDirection.X = fireDirection.X * -1; } // Reverse direction if not facing right.

                    // The hairball takes the kitty's colour, so the player can reflect it with the
                    // matching colour unless the cheat below overrides it.
                    EB_Hairball hairball = MIRIZOEntityEngine.MakeGenericEntity<EB_Hairball>(Center, fireDirection);
                    hairball.ReflectType = kittyColour;

                    if (MIRIZOCheatEngine.UnreflectableBullets)
                    {
                        hairball.ReflectType = ReflectType.Unreflectable;
                    }

                    // Play the sound.
                    MIRIZOAudioEngine.PlaySound("Kitty Cough Ball", Center, 1f, -99f, true);

                    // The body stops being reflectable once the shot leaves, and frame 4 begins
                    // the recoil animation.
                    ReflectType = ReflectType.Unreflectable;
                    animFrameX = 4;
                    animFrameY = 1;
                    animTimer = 0;
                    attackPhase++;
                    attackTimer = 0f;
                }
            }
            // Play fire animation.
            else
            {
                animFrameY = 1;
                animTimer += elapsedTimeMilliseconds;
                // Advances one frame every 83 ms, from 4 to 5. Column 5 is then held for 150 ms
                // before a new cooldown is rolled, about 233 ms in total.
                if (animTimer >= 83)
                {
                    animFrameX++;
                    animTimer = 0;
                }
                if (animFrameX >= 5)
                {
                    animFrameX = 5;
                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= 150)
                    {
                        animFrameX = 0;
                        animFrameY = 0;
                        attackPhase = 0;
                        attackTimer = 0f;
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        #endregion
        #region Draw

        private Vector2 drawCenter
        {
            get { return Center + FlinchVector; }
        }
        private SpriteEffects spriteEffects
        {
            get
            {
                if (isFacingRight) { return SpriteEffects.None; }
                return SpriteEffects.FlipHorizontally;
            }
        }

        /// <summary>
        /// Unlike E_Kitty, it always draws from the animation grid, with the bandana layered on
        /// top.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
              drawCenter,
              new Rectangle(animFrameX * 40, 396 + animFrameY * 40, 40, 40),
              Color.White, 0f, new Vector2(20f, 25f), 4f,
              spriteEffects,
              0f);

            // Affix bandana!
            drawBandana(spriteBatch);

            // Reflect Color.
            if (ReflectType != ReflectType.Unreflectable &&
                animFrameY == 1 && animFrameX == 3)
            {
                // The glow overlay only shows on the warning frame (3,1) while the kitty is
                // reflectable, so it marks exactly the phase 2 window.
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter,
                  new Rectangle(160 + ReflectTextureOffset * 40, 396, 40, 40),
                  ReflectColour, 0f, new Vector2(20f, 25f), 4f,
                  spriteEffects,
                  0f);
            }

            base.Draw(spriteBatch);
        }

        private void drawBandana(SpriteBatch spriteBatch)
        {
            // Purple is the only colour with a bandana. Frame row 0 and row 1 read bandana sprites
            // from different sheet regions.
            if (kittyColour != ReflectType.Purple) { return; }

            if (animFrameY == 0)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter + (new Vector2(0, -10) * 4),
                  new Rectangle(776 + animFrameX * 40, 444, 40, 16),
                  Color.White, 0f, new Vector2(20f, 8f), 4f,
                  spriteEffects,
                  0f);
            }
            else
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                  drawCenter + (new Vector2(0, -10) * 4),
                  new Rectangle(368 + animFrameX * 40, 740, 40, 16),
                  Color.White, 0f, new Vector2(20f, 8f), 4f,
                  spriteEffects,
                  0f);
            }
        }

        #endregion
        #region Reflections

        /// <summary>
        /// A perfect reflect makes the body unreflectable again, ending the glow window early,
        /// before the base reaction runs.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Remain not reflectable by player bullets.
            ReflectType = ReflectType.Unreflectable;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        #endregion
        #region Hit by Player Bullet

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Kitty Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        /// <summary>
        /// A player kill fires a burst of bullets and launches an outro away from the target,
        /// carrying over facing and colour. Any death plays the death sound.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer) { fireDeathBullets(DeathBulletStyle.Burst, kittyColour); }
            MIRIZOAudioEngine.PlaySound("Kitty Death", Center);
            if (killedByPlayer)
            {
                // Each axis takes a speed of 8 to 12 with upward vertical motion. X is flipped
                // when the target is to the right, and facing is set opposite to the jump.
                Vector2 jumpDirection = new Vector2(Game1.RandomNumber.Next(8, 13), -Game1.RandomNumber.Next(8, 13));
                if (PlayerTarget.Center.X > Center.X) { jumpDirection.X = jumpDirection.X * -1; }
                if (jumpDirection.X > 0) { isFacingRight = false; } else { isFacingRight = true; } // opposite direction, since jump

                E_Kitty_Outro kOut = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(Center, jumpDirection);
                kOut.IsFacingRight = isFacingRight;
                kOut.KittyColour = kittyColour;
            }

            base.die(killedByPlayer);
        }

        #endregion
    }
}
