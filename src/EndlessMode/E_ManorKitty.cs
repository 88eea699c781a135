/*
 * An endless-mode cat enemy stays still until it is hit or a player comes within horizontal sight
 * range, then alternates between idle hops toward its target and a telegraphed pounce. Update runs
 * a state machine over enemyState. Inside each state, attackPhase selects the step, and
 * attackTimer counts down or up depending on that step. base.Update is called after the state
 * logic, so velocities set there apply that same frame. The enemy can be reflected only during a
 * pounce, and an accurate perfect reflect in mid-air kills it. Draw reads the same state and phase
 * to choose the body, bandana and reflect overlay sprites.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    public class E_ManorKitty : EndlessEnemy
    {
        /// <summary>
        /// Each difficulty table holds four entries, one per difficulty level, read through
        /// MIRIZODifficultyEngine.GetValue; a table with fewer entries breaks that lookup.
        /// </summary>
        private readonly int[] _idleTimeMin     = new int[4] { 250, 250, 175, 50 };
        /// <summary>
        /// Idle waits are drawn with Random.Next, whose upper bound is exclusive, so the last
        /// entries give a wait of 50 to 249 ms.
        /// </summary>
        private readonly int[] _idleTimeMax     = new int[4] { 750, 750, 550, 250 };
        private readonly int[] _idleHopWarning  = new int[4] { 400, 350, 250, 100 };
        private readonly int[] _idleHopSpeedHorizontal = new int[4] { 9, 9, 9, 9 };

        /// <summary>
        /// Passed to MIRIZOUtility.GetRandomBool each time an idle wait runs out; a failed roll
        /// leads to an idle hop instead of a pounce.
        /// </summary>
        private readonly int[] _chanceOfPounce  = new int[4] { 30, 30, 30, 30 };
        /// <summary>
        /// Warning and cooldown values are milliseconds, compared against attackTimer as it adds up
        /// elapsed time.
        /// </summary>
        private readonly int[] _pounceWarning   = new int[4] { 600, 550, 500, 400 };
        private readonly int[] _pounceSpeedHorizontal = new int[4] { 18, 18, 19, 20 };
        private readonly int[] _pounceCooldown  = new int[4] { 600, 500, 450, 300 };

        #region Private Variables
        /// <summary>
        /// Initialize sets the state to Inactive, overriding the Idle value given in the field
        /// initializer.
        /// </summary>
        private enum KittehState
        {
            Inactive,
            Idle,
            Pounce
        }
        private KittehState enemyState = KittehState.Idle; //Tracks state of AI.

        private int attackPhase;    //Tracks what step of an attack the entity is on.
        private float attackTimer;  //Used to sleep between AI states/phases.

        /// <summary>
        /// Facing is changed only when the target's centre lies outside MinX..MaxX; a target
        /// between those bounds leaves it unchanged.
        /// </summary>
        public bool IsFacingRight = true;
        /// <summary>
        /// animFrameY picks the sprite row (0 for the grounded run cycle, 1 for airborne or crouch
        /// poses) and animFrameX the column; drawBandana indexes its sprite with both.
        /// </summary>
        private int animFrameX, animFrameY;
        private float animTimer;
        public float SightRange = 1f;

        /// <summary>
        /// Becomes ReflectType during a pounce and colours the death burst and outro; only Purple
        /// draws a bandana.
        /// </summary>
        public ReflectType KittyColour;

        /// <summary>
        /// Set to 850 ms whenever the body touches a slope or wall and counted down each frame;
        /// while it is positive, the next idle hop is boosted and the timer is cleared.
        /// </summary>
        private float highHopTimer;

        /// <summary>
        /// Half the camera view width scaled by SightRange: with a 1280-wide view and SightRange 1,
        /// a player within 640 units horizontally wakes the cat, whatever the vertical distance.
        /// </summary>
        protected float SIGHT_RADIUS { 
            get {
                return Game1.Camera.ViewArea.Width * 0.5f * SightRange;
            } 
        }
        #endregion

        public override int GetDrawOrder() { return 548; }

        #region Initialize
        public E_ManorKitty()
            : base()
        {
            // Fixed size and combat stats; per-spawn AI, animation and colour state is reset in
            // Initialize instead.
            Width = 64;
            Height = 88;
            weight = 2f;

            maxHealth = 12;
            damage = 10;
            knockback = 16;

            collidesWithPassThruTiles = true; //Ehh it's based off Corvax.

            pointWorth = Enemy.PointWorth_EnemyMajor;
        }

        /// <summary>
        /// Resets state before base.Initialize: the cat starts Inactive, facing left and
        /// unreflectable, and becomes reflectable only when a pounce begins.
        /// </summary>
        public override void Initialize()
        {
            animFrameX = 0;
            animFrameY = 0;
            animTimer = 0;
            IsFacingRight = false;

            SightRange = 1f;

            ReflectType = ReflectType.Unreflectable;

            KittyColour = ReflectType.Purple;

            #region State Initialize
            enemyState = KittehState.Inactive;

            attackPhase = 0;
            attackTimer = 0;
            #endregion

            highHopTimer = 0f;

            base.Initialize();
        }
        #endregion

        #region Update
        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Update Animation
            // Captured before the state machine and base.Update so the landing check at the end of
            // Update can compare grounded before and after.
            bool onGround = OnGround;
            #endregion

            #region AI State Machine
            switch (enemyState)
            {
                #region AI State: Inactive
                case KittehState.Inactive:

                    //Halt movement.
                    velocity.X = 0;

                    #region Run Animation
                    // Grounded frames advance every 125 ms through columns 0 to 3 and wrap, a 500
                    // ms cycle; in the air the column follows vertical speed: below -5 gives 0,
                    // above 5 gives 2, otherwise 1.
                    if (OnGround)
                    {
                        animFrameY = 0;

                        animTimer += elapsedTimeMilliseconds;
                        if (animTimer >= 125.0f)
                        {
                            animFrameX++;
                            animTimer = 0;
                        }
                        if (animFrameX > 3 || animFrameX < 0)
                            animFrameX = 0;
                    }
                    else
                    {
                        animFrameY = 1;

                        if (Velocity.Y < -5) animFrameX = 0;
                        else if (Velocity.Y > 5) animFrameX = 2;
                        else animFrameX = 1;
                    }
                    #endregion

                    //Get Player.
                    if (FlinchVector != Vector2.Zero || //Hit self.
                        Math.Abs(Game1.Player.Center.X - Center.X) < SIGHT_RADIUS || //Heard something.
                        Game1.IsCoop == true && Math.Abs(Game1.PlayerTwo.Center.X - Center.X) < SIGHT_RADIUS)
                    {
                        // Wakes on flinch or when either player is horizontally within
                        // SIGHT_RADIUS; the nearest player becomes PlayerTarget, which Idle and
                        // Pounce read every frame.
                        GetNewPlayerTarget_Nearest();

                        #region AI Initialize
                        //Begin AI.
                        enemyState = KittehState.Idle;

                        // Phase 0 makes Idle roll a fresh wait on the next frame.
                        attackPhase = 0;
                        attackTimer = 0;
                        #endregion
                    }

                    break;
                #endregion
                #region AI State: Idle
                case KittehState.Idle:

                    //Track player...
                    if (OnGround)
                    {
                        // Facing and braking apply only on the ground; with TimeSpeed 1 the lerp
                        // moves velocity.X an eighth of the way to zero per frame, e.g. 8 becomes
                        // 7.
                        if (PlayerTarget.Center.X > MaxX) IsFacingRight = true;
                        if (PlayerTarget.Center.X < MinX) IsFacingRight = false;

                        //Slow down on ground.
                        velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    #region AI Attack Actions
                    // Idle has three phases: 0 rolls a wait, 1 runs the wait down while grounded,
                    // 2 crouches and then hops; after a hop the phase returns to 0.
                    if (attackPhase == 0)
                    {
                        // With 250 and 750 the wait is 250 to 749 ms, since Next excludes the
                        // upper bound.
                        attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleTimeMin), MIRIZODifficultyEngine.GetValue(_idleTimeMax));
                        attackPhase++;
                    }
                    else if (attackPhase == 1)
                    {
                        #region Run Animation
                        if (OnGround)
                        {
                            animFrameY = 0;

                            animTimer += elapsedTimeMilliseconds;
                            if (animTimer >= 125.0f)
                            {
                                animFrameX++;
                                animTimer = 0;
                            }
                            if (animFrameX > 3 || animFrameX < 0)
                                animFrameX = 0;

                            // The timer is reduced only inside the grounded branch, so time spent
                            // airborne does not count toward the wait.
                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0f)
                            {
                                // The phase moves to 2 before the roll, so a failed roll falls
                                // through to the hop windup next frame; a successful roll
                                // overrides this with Pounce phase 0.
                                attackPhase++;
                                attackTimer = 0f;
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfPounce)) == true)
                                {
                                    enemyState = KittehState.Pounce;
                                    attackPhase = 0;
                                    attackTimer = 0f;
                                }
                            }
                        }
                        else
                        {
                            animFrameY = 1;

                            if (Velocity.Y < -5) animFrameX = 0;
                            else if (Velocity.Y > 5) animFrameX = 2;
                            else animFrameX = 1;
                        }
                        #endregion
                    }
                    else
                    {
                        #region Hop Prepare Animation
                        animFrameX = 3;
                        animFrameY = 1;
                        #endregion

                        // attackTimer was zeroed on entering phase 2, so here it counts up toward
                        // the hop warning.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleHopWarning))
                        {
                            // The vertical component is -11 to -14 because Next excludes 15.
                            Vector2 tempHop = new Vector2(MIRIZODifficultyEngine.GetValue(_idleHopSpeedHorizontal), -Game1.RandomNumber.Next(11, 15));

                            // Boosted hop: the clamp turns any rolled Y into -14, scaling then
                            // gives -17.5, and X 9 becomes 6.75; clearing the timer limits the
                            // boost to one hop.
                            if (highHopTimer > 0f)
                            {
                                tempHop.X = tempHop.X * 0.75f;
                                tempHop.Y = MathHelper.Clamp(tempHop.Y, -15, -14); //Stricter Y.
                                tempHop.Y = tempHop.Y * 1.25f;
                                highHopTimer = 0f;
                            }

                            if (IsFacingRight == false)
                                tempHop.X = tempHop.X * -1.0f;

                            Velocity = tempHop;

                            MIRIZOAudioEngine.PlaySound("Kitty Jump", Center);

                            // Returning to phase 0 rolls a new wait on the next frame.
                            attackPhase = 0;
                            attackTimer = 0f;
                        }
                    }
                    #endregion

                    break;
                #endregion
                #region AI State: Pounce
                case KittehState.Pounce:

                    // Pounce phases: 0 sets up the windup, 1 is the timed warning, 2 is airborne
                    // until landing, 3 is the recovery on the ground.
                    if (attackPhase == 0)
                    {
                        #region Prepare Pounce Animation
                        animFrameX = 3;
                        animFrameY = 1;
                        #endregion

                        //Set direction to face player this step.
                        if (PlayerTarget.Center.X > MaxX) IsFacingRight = true;
                        if (PlayerTarget.Center.X < MinX) IsFacingRight = false;

                        // Takes the kitty's colour as its reflect type only for the pounce;
                        // landing in phase 2 and any perfect reflect both reset it to
                        // Unreflectable.
                        ReflectType = KittyColour;

                        // Zeroing velocity cancels hop momentum, so the warning is given from a
                        // standstill.
                        Velocity = Vector2.Zero;

                        attackPhase++;
                        attackTimer = 0f;
                    }
                    else if (attackPhase == 1)
                    {
                        #region Prepare Pounce Animation
                        animFrameX = 3;
                        animFrameY = 1;
                        #endregion

                        // The cat keeps turning toward the target during the warning, so the lunge
                        // direction is fixed only at launch.
                        if (PlayerTarget.Center.X > MaxX) IsFacingRight = true;
                        if (PlayerTarget.Center.X < MinX) IsFacingRight = false;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_pounceWarning))
                        {
                            // Horizontal speed comes from the table and is mirrored for left;
                            // vertical launch speed is always -12.
                            Vector2 tempPounce = new Vector2(MIRIZODifficultyEngine.GetValue(_pounceSpeedHorizontal), -12);

                            if (IsFacingRight == false)
                                tempPounce.X = tempPounce.X * -1.0f;

                            Velocity = tempPounce;

                            MIRIZOAudioEngine.PlaySound("Kitty Lunging Attack", Center);

                            // Phase 2 lasts until the first frame the body is on the ground.
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        //Lose bandana.
                        if (OnGround == true)
                        {
                            // Landing closes the reflect window, so WasReflected_Perfect can no
                            // longer kill.
                            ReflectType = ReflectType.Unreflectable;

                            attackPhase++;
                        }
                    }
                    else
                    {
                        #region Act Cessation and Branch
                        //Slow to a provocative halt.
                        velocity.X = MathHelper.Lerp(velocity.X, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        // Leaving the ground during recovery drops back to phase 2, and the next
                        // landing restarts recovery; attackTimer is not cleared, so cooldown
                        // already spent carries over.
                        if (OnGround == false)
                        {
                            attackPhase = 2;
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_pounceCooldown))
                            {

                                // A small -8 vertical kick on leaving the pounce; Idle phase 0
                                // then rolls a new wait.
                                velocity.Y = -8.0f;

                                enemyState = KittehState.Idle;
                                attackPhase = 0;
                                attackTimer = 0f;
                            }
                        }
                        #endregion
                    }

                    break;
                #endregion
            }
            #endregion
            #region Update State
            //Update State.
            base.Update(elapsedTimeMilliseconds);
            #endregion

            // Checked after base.Update so the slope and wall flags reflect this frame's movement;
            // the 850 ms keeps refreshing while contact lasts.
            if (OnSlope == true || OnWall == true)
                highHopTimer = 850f;
            if (highHopTimer > 0f)
                highHopTimer -= elapsedTimeMilliseconds;

            #region Extra Sounds
            // Landing sound only on the frame that goes from airborne at the start to grounded
            // after base.Update.
            if (onGround == false && OnGround == true)
            {
                Player.PlayEnvironmentalSound_Land(Center);
            }
            #endregion
        }
        #endregion

        #region OnReflect
        /// <summary>
        /// Every perfect reflect removes reflectability, even one that doesn't kill. Death requires
        /// Pounce phase 2 and a reflect direction judged accurate against the travel direction
        /// scaled by 1.5, and base.WasReflected_Perfect runs only in that case.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            ReflectType = ReflectType.Unreflectable;

            //Apply effect.
            if (enemyState != KittehState.Pounce || attackPhase != 2) return;
            if (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity.SafeNormalize() * 1.5f) == false)
                return;

            die();

            base.WasReflected_Perfect(reflectDirection, player);
        }
        #endregion
        #region OnTakeDamage
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // The hit sound plays before the base damage handling runs.
            MIRIZOAudioEngine.PlaySound("Kitty Get Hit", Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        #endregion

        #region StruckHighway
        /// <summary>
        /// Removes the cat at once: sounds, camera shake and outro particles, then alive is cleared
        /// directly without die(), so no death bullets, outro entity or death sound are produced.
        /// </summary>
        public void StruckHighway()
        {
            MIRIZOAudioEngine.PlaySound("Kitty Get Hit", Center);
            MIRIZOAudioEngine.PlaySound("Kitty Corpse Die", Center);

            Game1.Camera.Shake(16, 0.95f);

            E_Kitty_Outro.MakeDeathParticles(Center);

            alive = false;
        }
        #endregion
        #region OnDeath
        /// <summary>
        /// When killedByPlayer is false, the burst and outro are skipped, but the death sound and
        /// base.die still run.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer == true)
                fireDeathBullets(DeathBulletStyle.Burst, KittyColour);

            if (killedByPlayer == true)
            {
                // Launch speed is 8 to 12 on each axis, since Next excludes 13; X is negated when
                // the target's centre is right of the cat's.
                Vector2 tempDir = new Vector2(Game1.RandomNumber.Next(8, 13), -Game1.RandomNumber.Next(8, 13));
                if (PlayerTarget.Center.X > Center.X) tempDir.X = tempDir.X * -1; //Towards Player
                
                // The outro faces against its launch X: a positive X faces left, zero or negative
                // faces right.
                if (tempDir.X > 0) IsFacingRight = false;
                else IsFacingRight = true;

                E_Kitty_Outro ko = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(Center, tempDir);
                ko.IsFacingRight = IsFacingRight;
                ko.KittyColour = KittyColour;
            }

            MIRIZOAudioEngine.PlaySound("Kitty Death", Center);

            base.die(killedByPlayer);
        }
        #endregion

        /// <summary>
        /// Adds FlinchVector to the drawn position only, so the sprite shakes while Center stays
        /// put.
        /// </summary>
        private Vector2 drawCenter
        {
            get { return Center + FlinchVector; }
        }
        private SpriteEffects spriteEffects
        {
            get
            {
                if (IsFacingRight == true) return SpriteEffects.None;
                return SpriteEffects.FlipHorizontally;
            }
        }
        /// <summary>
        /// Pounce phase 2 draws the body rotated to the velocity angle, always with the reflect
        /// overlay; phase 3 draws the bandana pickup pose; otherwise the animFrame grid is used,
        /// with the overlay only while reflectable. All sprites draw at scale 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (enemyState == KittehState.Pounce && attackPhase == 2)
            {
                #region While Pouncing
                //Draw Body
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(6 * 40, 9 * 44, 40, 62), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(20f, 31f), 4f,
                                spriteEffects, 0f);
                drawBandana(spriteBatch);

                //Draw Reflect
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(6 * 40 + ReflectTextureOffset * 40, 9 * 44 + 62, 40, 62), ReflectColour, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(20f, 31f), 4f,
                                spriteEffects, 0f);
                #endregion
            }
            else if (enemyState == KittehState.Pounce && attackPhase == 3)
            {
                #region Picking Up Bandana
                //Draw Body
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(6 * 32, 9 * 44 + 80, 48, 44), Color.White, 0f, new Vector2(24f, 24f), 4f,
                                spriteEffects, 0f);
                drawBandana(spriteBatch);
                #endregion
            }
            else
            {
                #region Default Drawing
                //Draw Body
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(animFrameX * 40, 9 * 44 + animFrameY * 40, 40, 40), Color.White, 0f, new Vector2(20f, 25f), 4f,
                                spriteEffects, 0f);
                drawBandana(spriteBatch);

                if (ReflectType != ReflectType.Unreflectable)
                {
                    //Draw Reflect
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(4 * 40 + ReflectTextureOffset * 40, 9 * 44, 40, 40), ReflectColour, 0f, new Vector2(20f, 25f), 4f,
                                    spriteEffects, 0f);
                }
                #endregion
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Only Purple cats draw a bandana. The branches mirror Draw's state checks, and the
        /// default bandana sits 40 units above drawCenter (-10 scaled by 4), with its row chosen by
        /// animFrameY and its column by animFrameX.
        /// </summary>
        private void drawBandana(SpriteBatch spriteBatch)
        {
            if (KittyColour != ReflectType.Purple)
                return; //No bandana for other colours.

            if (enemyState == KittehState.Pounce && attackPhase == 2)
            {
                #region While Pouncing
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(16 * 40 + 20, 11 * 44 + 14, 40, 28), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(20f, 23f), 4f,
                                spriteEffects, 0f);
                #endregion
            }
            else if (enemyState == KittehState.Pounce && attackPhase == 3)
            {
                #region Picking Up Bandana
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(7 * 40 + 20, 18 * 46 + 26, 34, 44), Color.White, 0f, new Vector2(17f, 24f), 4f,
                                spriteEffects, 0f);
                #endregion
            }
            else
            {
                if (animFrameY == 0)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter + new Vector2(0f, -10f) * 4f, new Rectangle(19 * 40 + 16 + animFrameX * 40, 10 * 44 + 4, 40, 16), Color.White, 0f, new Vector2(20f, 8f), 4f,
                                spriteEffects, 0f);
                }
                else
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter + new Vector2(0f, -10f) * 4f, new Rectangle(9 * 40 + 8 + animFrameX * 40, 16 * 44 + 36, 40, 16), Color.White, 0f, new Vector2(20f, 8f), 4f,
                                spriteEffects, 0f);
                }
            }
        }
    }
}
