/*
 * Drives a small flying enemy that wanders an elliptical orbit around the point where it first
 * updated. Outside code can order it to shoot at a player. Update runs a state machine: Idle and
 * Wait orbit, Wait holds for a cooldown before returning to Idle, and Shoot winds up, fires one
 * coloured bullet, recoils and falls into Wait. A Rush branch charges at a player after a shaking
 * warning. Tuning values are read per difficulty from the static and instance tables. Draw layers
 * wings, body, eyes and a reflect-coloured shell, using offsets shared with the death particles.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class E_LilGuppy : Enemy
    {
        /// <summary>
        /// Per-difficulty tables hold one entry per difficulty level and are read through
        /// MIRIZODifficultyEngine.GetValue, so every table must keep four entries in the same
        /// order.
        /// </summary>
        private static bool[] _guppiesShoot = { false, true, true, true };

        /// <summary>
        /// The remaining tables follow the same four-entry, per-difficulty layout as _guppiesShoot.
        /// </summary>
        public static int[] _shotReactTime =    { 1000, 800, 700, 600 };
        public static int[] _shotSpeed =        { 07, 7, 8, 10 };

        public static int[] _shotCooldown =     { 2250, 2000, 1500, 1000 };

        public static int[] _rushDistance =     { 640, 640, 640, 640 };
        public static int[] _rushWarning =      { 700, 600, 550, 500 };
        /// <summary>
        /// Used as the magnitude of the charge velocity when Rush launches.
        /// </summary>
        public static int[] _rushHalfSpeed =    { 17, 18, 19, 20 };
        public static int[] _attackCooldown =   { 1250, 1250, 1250, 1250 };


        public E_LilGuppy()
            : base()
        {
            this.Width = 64;
            this.Height = 64;

            alwaysUpdate = true;

            this.maxHealth = 8;
            this.damage = 10;
            this.knockback = 10;

            this.pointWorth = Enemy.PointWorth_EnemyMedium;

            

        }

        int targetCenterRotDeg = 0;
        /// <summary>
        /// Keeps the orbit angle in degrees, wrapping one step at a time. Setting 370 stores 10 and
        /// setting -30 stores 330, while 360 itself is kept. The callers add at most 239 to a value
        /// no greater than 360, or assign a single converted angle, so one wrap suffices for those
        /// cases.
        /// </summary>
        private int TargetCenterRotDeg 
        {
            get { return targetCenterRotDeg; }
            set
            {
                targetCenterRotDeg = value;

                if (targetCenterRotDeg > 360)
                    targetCenterRotDeg -= 360;

                if (targetCenterRotDeg < 0)
                    targetCenterRotDeg += 360;
            }
        }
        private int[] _idleMoveSpeed = { 12, 12, 12, 12 };
        private int[] _shotWarning = { 700, 650, 600, 500 };
        /// <summary>
        /// Radius of the orbit around centerPoint before the vertical squash in targetPosition.
        /// </summary>
        private int IDLE_BOUNDS { get { return 160; } }
        
        // ---------------------------------
        // DRAW ORDER
        // ---------------------------------
        public override int GetDrawOrder()
        {
            return 544;
        }

        /// <summary>
        /// Idle is the only state that accepts a Shoot order, and Wait is the cooldown after any
        /// attack.
        /// </summary>
        enum GuppyState { Idle, Rush, Shoot, Wait }

        GuppyState enemyState = GuppyState.Idle;
        int attackPhase = 0;
        float attackTimer = 0;
        
        

        public static bool LIL_GUPPIES_SHOOT { get { return true; } }

        public void Shoot(Player shootPlayerTarget)
        {
            // Orders given outside Idle are dropped, so a guppy mid-attack or in cooldown ignores
            // them. IsReadyToAttack reports the same condition to callers.
            if (!LIL_GUPPIES_SHOOT || enemyState != GuppyState.Idle)
                return;

            // On the first difficulty entry of _guppiesShoot this returns false and the order is
            // ignored.
            if (!MIRIZODifficultyEngine.GetValue(_guppiesShoot))
                return;

            SetPlayerTarget(shootPlayerTarget);

            enemyState = GuppyState.Shoot;
            attackPhase = 0;
            attackTimer = 0;
        }

        Vector2 centerPoint = Vector2.Zero;

        private Vector2 targetPosition
        {
            get
            {
                // Only the rotated offset is squashed, because multiplication binds before the
                // addition. At 0 degrees the point is (0, -160) scaled to 112 px above the centre.
                // At 90 degrees it is 160 px to the right, tracing an ellipse 160 wide and 112
                // tall in radius.
                return centerPoint + Vector2.Transform(new Vector2(0, -IDLE_BOUNDS),
                    Matrix.CreateRotationZ(MathHelper.ToRadians(TargetCenterRotDeg))) * new Vector2(1, 0.7f);
            }
        }

        private void getNewTargetPosition()
        {
            // Next's upper bound is exclusive, so the angle jumps 120 to 239 degrees. Each new
            // target therefore lies at least a third of a turn from the previous one.
            TargetCenterRotDeg += Game1.RandomNumber.Next(120, 240);
        }

        public bool IsReadyToAttack
        {
            get
            {
                if (this.enemyState == GuppyState.Idle)
                    return true;

                return false;
            }
        }

        public ReflectType GuppyColour;

        public override void Initialize()
        {
            // Every reset returns the guppy to purple, unreflectable and idle. The colour must be
            // changed after Initialize if another is wanted.
            GuppyColour = ReflectType.Purple;
            // A zero centerPoint acts as the marker that the first Update has not yet anchored the
            // orbit.
            centerPoint = Vector2.Zero;
            TargetCenterRotDeg = 0;
            enemyState = GuppyState.Idle;
            attackPhase = 0;
            attackTimer = 0;

            this.ReflectType = ReflectType.Unreflectable;

            bodyFrameX = 0;

            base.Initialize();
        }

        private int guppyColourTextureOffset
        {
            get
            {
                if (GuppyColour == ReflectType.Yellow)
                    return 1;

                return 0;
            }
        }


        // ----------------------------------
        // UPDATE AND LOGIC
        // ----------------------------------
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Cleared every update so the extra update set during a rush lasts only for the frame
            // that sets it.
            extraUpdates = 0;

            // ------------------------------------
            // CENTER POINT INIT
            // ------------------------------------
            if (centerPoint == Vector2.Zero)
            {
                // The anchor is taken on the first update rather than in Initialize, so it uses
                // wherever the guppy was placed. The starting velocity of 0.75 times idle speed
                // gives it a push toward a random point on its orbit.
                centerPoint = this.Center;
                TargetCenterRotDeg = Game1.RandomNumber.Next(0, 360);
                Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.targetPosition) *
                    (float)MIRIZODifficultyEngine.GetValue(_idleMoveSpeed) * 0.75f;

                this.enemyState = GuppyState.Idle;
                this.attackPhase = 0;
                this.attackTimer = 0;

            }

            // -----------------------------------
            // TARGET POS UPDATE
            // -----------------------------------

            switch (enemyState)
            {
                case GuppyState.Wait:

                    // update a target position im moving to
                    if ((this.Center - targetPosition).Length() < MIRIZODifficultyEngine.GetValue(_idleMoveSpeed) * 1.5f * MIRIZOTimeEngine.TimeSpeed)
                    {

                        getNewTargetPosition();
                    }

                    // velo update
                    Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.targetPosition) *
                    (float)MIRIZODifficultyEngine.GetValue(_idleMoveSpeed), 0.035f * MIRIZOTimeEngine.TimeSpeed);

                    // Wait orbits exactly like Idle while this timer runs. After _attackCooldown
                    // (1250 ms) the guppy returns to Idle and can be ordered to shoot again.
                    attackTimer += elapsedTimeMilliseconds;

                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_attackCooldown))
                    {
                        enemyState = GuppyState.Idle;
                        attackPhase = 0;
                        attackTimer = 0;
                    }

                    break;

                case GuppyState.Idle:

                    // update a target position im moving to
                    if ((this.Center - targetPosition).Length() < MIRIZODifficultyEngine.GetValue(_idleMoveSpeed) * 1.5f * MIRIZOTimeEngine.TimeSpeed)
                    {

                        getNewTargetPosition();
                    }

                    // velo update
                    Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.targetPosition) * 
                        (float)MIRIZODifficultyEngine.GetValue(_idleMoveSpeed), 0.035f * MIRIZOTimeEngine.TimeSpeed);



                    // Rush is only entered from here, when LIL_GUPPIES_SHOOT is false, and only
                    // while the guppy is within 200 px of its anchor. Player one is checked first
                    // and player two only when player one is out of range.
                    if (!LIL_GUPPIES_SHOOT)
                    {

                        // bounds check for attack targets
                        if ((this.Center - this.centerPoint).Length() < IDLE_BOUNDS * 1.25f)
                        {
                            // player checks
                            if ((this.Center - Game1.Player.Center).Length() < MIRIZODifficultyEngine.GetValue(_rushDistance))
                            {
                                this.SetPlayerTarget(Game1.Player);
                                enemyState = GuppyState.Rush;
                                attackPhase = 0;
                                attackTimer = 0;
                            }

                            // p2 checks
                            else if (Game1.IsCoop)
                            {
                                if ((this.Center - Game1.PlayerTwo.Center).Length() < MIRIZODifficultyEngine.GetValue(_rushDistance))
                                {
                                    this.SetPlayerTarget(Game1.PlayerTwo);
                                    enemyState = GuppyState.Rush;
                                    attackPhase = 0;
                                    attackTimer = 0;
                                }
                            }


                        }
                    }

                    break;

                case GuppyState.Rush:

                    // warning phase: revert to base veloclity and get ready
                    if (attackPhase == 0)
                    {
                        // Body frame 2 is the charge pose. Pinning animTimerBody at -99 each
                        // update keeps the body animation below its 125 ms step, so the pose
                        // holds. Frame 2 also hides the eyes in Draw.
                        bodyFrameX = 2;
                        animTimerBody = -99;

                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                        if (!LIL_GUPPIES_SHOOT)
                        {
                            this.ReflectType = GuppyColour;
                        }

                        MIRIZOAudioEngine.PlaySound("Lil Guppy Charge Warning", Center);

                        attackPhase++;
                        attackTimer = 0;
                    }
                    // shake to warn the player
                    else if(attackPhase == 1)
                    {
                        bodyFrameX = 2;
                        animTimerBody = -99;

                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                        attackTimer += elapsedTimeMilliseconds;

                        // Shake ramps linearly with the warning. With a 600 ms warning, at 300 ms
                        // the intensity is 10 and at the end it is 20.
                        ShakeIntensity = MathHelper.Lerp(0, 20, attackTimer / MIRIZODifficultyEngine.GetValue(_rushWarning));

                        if(attackTimer >= MIRIZODifficultyEngine.GetValue(_rushWarning))
                        {
                            

                            MIRIZOAudioEngine.PlaySound("Lil Guppy Charge", Center);

                            // The charge is aimed at where the target is at launch and does not
                            // track it afterwards.
                            Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center,
                                PlayerTarget.Center) * (float)MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);

                            bodyFrameX = 0;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    // rush until it slows down
                    else
                    {
                        extraUpdates = 1;
                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                        // The 5% per-update decay ends the rush once the speed drops below 4 *
                        // TimeSpeed, and the guppy then enters Wait.
                        if(Velocity.Length() < 4 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            if (!LIL_GUPPIES_SHOOT)
                            {
                                this.ReflectType = ReflectType.Unreflectable;
                            }
                            enemyState = GuppyState.Wait;
                            attackPhase = 0;
                            attackTimer = 0;
                        }
                    }

                    break;
                case GuppyState.Shoot:

                    if ((this.Center - targetPosition).Length() < MIRIZODifficultyEngine.GetValue(_idleMoveSpeed) * 1.5f * MIRIZOTimeEngine.TimeSpeed)
                    {
                        getNewTargetPosition();
                    }

                    // velo update

                    Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.targetPosition) *
                    (float)MIRIZODifficultyEngine.GetValue(_idleMoveSpeed), 0.02f * MIRIZOTimeEngine.TimeSpeed);

                    // shots are turne doffetd, revert to idle
                    if (!LIL_GUPPIES_SHOOT)
                    {
                        enemyState = GuppyState.Idle;
                        attackPhase = 0;
                        attackTimer = 0;
                    }
                    else
                    {
                        // phase 0: pre-shot randomness
                        if (attackPhase == 0)
                        {
                            attackPhase++;
                            // A random start between -80 and -1 ms delays phase 1 by up to 80 ms.
                            // Guppies ordered to shoot on the same frame therefore do not fire in
                            // lockstep.
                            attackTimer = Game1.RandomNumber.Next(-80, 0);
                        }
                        else if (attackPhase == 1)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 0)
                            {
                                // initial flinch at shooting 
                                this.ReflectType = GuppyColour;
                                // The guppy becomes reflectable in its own colour for the whole
                                // wind-up, and the hit sound marks the flinch.
                                MIRIZOAudioEngine.PlaySound("Lil Guppy Get Hit", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            // This is the private _shotWarning table, e.g. 650 ms on the second
                            // difficulty, counted after the flinch.
                            if (attackTimer > MIRIZODifficultyEngine.GetValue(_shotWarning))
                            {
                                // shoot on target
                                Vector2 targetVector = MIRIZOUtility.NormalizedVectorFacingTarget(
                                    drawCenter, this.PlayerTarget.Center);

                                // The shot starts at the drawn position, so shake and flinch move
                                // the muzzle. It aims 512 px along the line to the target at
                                // _shotSpeed plus 0 to 2. On the second difficulty that gives 7 to
                                // 9.
                                Enemy.FireBullet(this.drawCenter, this
                                    .drawCenter + targetVector * 512,
                                    true, MIRIZODifficultyEngine.GetValue( _shotSpeed) + Game1.RandomNumber.Next(0, 3),
                                    BulletStyle.Ball96, GuppyColour, 0, "AUTO", true);

                                // revert to idle
                                this.ReflectType = ReflectType.Unreflectable;
                                // The guppy recoils at 10 px opposite to the shot.
                                Velocity = targetVector * -10;

                                // The orbit angle is taken from the recoil direction through
                                // Vector2ToRadians, truncated to whole degrees and wrapped by the
                                // setter. This only sets the angle; the next orbit point comes
                                // from it through targetPosition.
                                TargetCenterRotDeg =
                                    (int)MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(Velocity));

                                enemyState = GuppyState.Wait;
                                attackPhase = 0;
                                attackTimer = 0;
                            }

                        }
                    }

                    break;
            }


            // --------------------------------------
            // FINAL VELOCITY AND ANIM UPDATING
            // --------------------------------------

            base.Update(elapsedTimeMilliseconds);
            // The ±1 dead zone means a near-zero horizontal speed keeps the last facing, which
            // avoids flicker.
            if (Velocity.X > 1)
                isFacingRight = true;
            if (Velocity.X < -1)
                isFacingRight = false;


            // body animation frame update
            animTimerBody += elapsedTimeMilliseconds;
            if(animTimerBody > 125)
            {
                // The body alternates between frames 0 and 1 every 125 ms. Coming from the charge
                // frame 2, the increment gives 3, which wraps to 0.
                bodyFrameX++;
                if (bodyFrameX > 1)
                    bodyFrameX = 0;
                
                animTimerBody = 0;
            }


            // wing animation firame update
            animTimerWings += elapsedTimeMilliseconds;
            // 1000 / 32 is integer division, so the wings step every 31 ms through four frames.
            if(animTimerWings > 1000 / 32)
            {
                wingFrameX++;
                if(wingFrameX > 3)
                {
                    wingFrameX = 0;
                }

                animTimerWings = 0;
            }

        }

        private void spawnDeathparticles()
        {
            int c = 0;
            // c shifts particle source rectangles to the yellow column: 14 px for the bomb and
            // wing pieces, 70 px for the embers.
            if (GuppyColour == ReflectType.Yellow)
                c = 1;

            // main bomb particle
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, MIRIZOUtility.GetRandomVector2(-25, 25) * Game1.RandomNumber.Next(12, 16), 2.5f, 
                new Rectangle(370 + (c * 14), 398, 14, 14), null, Color.White, 0xFF, 0, 0, Game1.RandomNumber.Next(-10, 11), 5.0f, 1.0f,
                1, 0, false);

            // wings
            MIRIZOParticleEngine.GetInstance().MakeParticle(wingCenter, MIRIZOUtility.GetRandomVector2(-45, 45) * Game1.RandomNumber.Next(4, 12), 0f, 
                new Rectangle(370 + (c * 14), 412, 14, 20), null, Color.White, 0xFF, 12, MathHelper.ToRadians(1), -2, 4.5f, 1, 1);

            // The two wing particles share an image and differ only in the arguments after the
            // alpha value.
            MIRIZOParticleEngine.GetInstance().MakeParticle(wingCenter, MIRIZOUtility.GetRandomVector2(-45, 45) * Game1.RandomNumber.Next(4, 12), 0f, 
                new Rectangle(370 + (c * 14), 412, 14, 20), null, Color.White, 0xFF, 12, MathHelper.ToRadians(-4), 3, 4.5f, 1, 1);

            // guppy colour embers
            Vector2 vec = Vector2.Zero;
            for(int i = 0; i < 3; ++ i)
            {
                // Each of the three embers starts 32 px out along its random direction and moves
                // along that same direction.
                vec = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + vec * 32, vec * Game1.RandomNumber.Next(6, 14), 1.0f,
                    new Rectangle(0 + (c * 70), 560, 14, 14), null, Color.White, 192, 8, 0, 0, Game1.RandomNumber.Next(40, 60) * 0.1f,
                    1.0f, Game1.RandomNumber.Next(16, 20), 4, true);
            }
        }


        // ------------------------------------
        // COLLISION HIT CALLS
        // ------------------------------------
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Lil Guppy Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }


        public void StruckHighway()
        {
            // Dying this way fires no death bullet, but the death sound and particles still play.
            die(false);
        }
        protected override void die(bool killedByPlayer = true)
        {
            // Only a player kill leaves a single death bullet in the guppy's colour.
            if (killedByPlayer)
                fireDeathBullets(Enemy.DeathBulletStyle.Single, GuppyColour );

            MIRIZOAudioEngine.PlaySound("Lil Guppy Death", Center);
            spawnDeathparticles();
            
            base.die(killedByPlayer);
            
        }



        // ----------------------------------------
        // DRAWING
        // ----------------------------------------

        // position getters

        private Vector2 drawCenter
        {
            // Every drawn part and the shot origin use this point, so flinch and shake move the
            // whole guppy together.
            get { return Center + FlinchVector + ShakeVector; }
        }

        private SpriteEffects spriteEffects
        {
            get
            {
                if (isFacingRight == true)
                    return SpriteEffects.None;
                else
                    return SpriteEffects.FlipHorizontally;
            }
        }

        private Vector2 wingCenter
        {
            get
            {
                // The wings sit 36 px behind the facing direction and 56 px above the centre,
                // mirrored with the sprite.
                if (spriteEffects == SpriteEffects.None)
                    return drawCenter + new Vector2(-36, -14 - 42);
                else
                    return drawCenter + new Vector2(36, -14 - 42);
            }
        }

        private Vector2 eyeCenter
        {
            get
            {
                // Eyes sit 8 px forward and 6 px up. Body frame 1 moves them 4 px further, and the
                // x offset is negated when the sprite is flipped.
                Vector2 offset_pos = new Vector2(8f, -6f);

                if (bodyFrameX == 1)
                    offset_pos.X += 4;

                if (spriteEffects != SpriteEffects.None)
                    offset_pos.X *= -1;

                // Velocity is added with its length capped at 8, so the eyes lead the motion. A
                // velocity of (12, 0) adds (8, 0).
                Vector2 movingOffset = this.Velocity;
                if (movingOffset.Length() > 8)
                    movingOffset = MIRIZOUtility.SafeNormalize(this.Velocity) * 8;

                return drawCenter + offset_pos + movingOffset;
            }
        }

        // ----------------------------------
        // ANIM STUFF: BODY
        // ----------------------------------
        bool isFacingRight;
        int bodyFrameX = 0;
        float animTimerBody = 0;

        // ----------------------------------
        // ANIM STUFF: WINGS
        // ----------------------------------
        int wingFrameX = 0;
        float animTimerWings = 0;



        // ----------------------------------
        // ANIM STUFF: EYES
        // ----------------------------------
        int eyeFrameX
        {
            get
            {
                // The second eye row is shown for as long as a flinch offset is active.
                if (FlinchVector == Vector2.Zero)
                    return 0;
                return 1;
            }
        }


        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw: Wings

            if(GuppyColour == ReflectType.Yellow)
            {
                // Wings are drawn first so the body covers them. A 34 by 24 frame at scale 4 is
                // 136 by 96 px on screen.
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, wingCenter, new Rectangle(888 + wingFrameX * 34, 0 + 264, 34, 24), Color.White, 0, new Vector2(17, 12),
                4f, spriteEffects, 0);
            }
            else
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, wingCenter, new Rectangle(400 + wingFrameX * 34, 456, 34, 24), Color.White, 0, new Vector2(17, 12),
                4f, spriteEffects, 0);
            }
            

            // Draw: Body

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(400 + (bodyFrameX * 30) + (guppyColourTextureOffset * 90), 396, 30, 30), Color.White, 0, new Vector2(15, 15),
                4f, spriteEffects, 0);

            // Draw: eyes
            if (bodyFrameX <= 1)
            {
                if(GuppyColour == ReflectType.Yellow)
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, eyeCenter, new Rectangle(363 + 0, 466 + (eyeFrameX * 7), 11, 7), Color.White, 0, new Vector2(5, 3),
                        4f, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(MIRIZOResource.TextureEnemy, eyeCenter, new Rectangle(536 + 0, 466 + (eyeFrameX * 7), 11, 7), Color.White, 0, new Vector2(5, 3),
                        4f, SpriteEffects.None, 0);
                }
            }

            // Draw: Shell
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(400 + (bodyFrameX * 30) + (guppyColourTextureOffset * 90), 426, 30, 30), ReflectColour, 0, new Vector2(15, 15),
                4f, spriteEffects, 0);
            base.Draw(spriteBatch);
        }
    }
}
