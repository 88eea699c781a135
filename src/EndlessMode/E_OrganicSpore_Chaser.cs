/*
 * Drives an endless-mode spore that repeatedly darts toward a player of its own colour and may
 * fire a single reflectable shot between darts. Update runs a four-phase cycle kept in attackPhase
 * and attackTimer: pick a target point, glide to it, wait out a shot warning, then pause before
 * picking again. The per-difficulty tables are read through MIRIZODifficultyEngine.GetValue each
 * time they are used. Draw renders the trail positions, jitter offset, animation frames and
 * bulletScale that Update leaves behind. SetParameters has to follow Initialize, because
 * Initialize resets the colour, the score and alwaysUpdate.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// ReflectType, inherited from EndlessEnemy, is the switch that arms and disarms this enemy's
    /// shot.
    /// </summary>
    public class E_OrganicSpore_Chaser : EndlessEnemy
    {

        public E_OrganicSpore_Chaser ()
        {
            // The hitbox is 117 px square, smaller than the body sprite, which Draw scales from
            // 42×40 by 4.5 to about 189×180 px.
            Width = 117;
            Height = 117;
            maxHealth = 8;
            damage = 10;
            knockback = 10;
        }

        public override int GetDrawOrder ()
        {
            // While a tile collision in the last 125 ms keeps inGroundTimer positive, the spore is
            // drawn on the particle layer instead of the enemy layer.
            if (inGroundTimer <= 0)
            {
                return ( int ) LayerDrawOrder.Enemy;
            }
            else
            {
                return ( int ) LayerDrawOrder.Particle;
            }
        }

        /// <summary>
        /// Each array holds one value per difficulty level and is read through
        /// MIRIZODifficultyEngine.GetValue. The order of entries must match across all arrays.
        /// </summary>
        private int[] _moveDistance = { 480, 512, 572, 640 };
        /// <summary>
        /// At the lowest level the glide is capped at 16 px per update and the shot chance is 0, so
        /// the spore never fires there. At the highest level the cap is 21 px and the chance is 70.
        /// </summary>
        private int[] _moveSpeed = { 16, 17, 18, 21 };
        private int[] _chanceOfShooting = { 0, 30, 50, 70 };
        /// <summary>
        /// _shotWarning is the ms between arming and firing, and _pauseTime is the ms of rest
        /// afterwards. Both shrink as difficulty rises.
        /// </summary>
        private int[] _shotWarning = { 600, 450, 300, 200 };
        private int[] _shotSpeed = { 12, 13, 14, 15 };
        private int[] _pauseTime = { 500, 450, 400, 350 };
        /// <summary>
        /// These two are public static, unlike the tables above, so they can be read without an
        /// instance.
        /// </summary>
        public static int[] _maxSpores = { 2, 2, 3, 4 };
        public static int[] _sporeSpawnCooldown = { 1500, 1300, 1100, 875 };

        /// <summary>
        /// Yellow gives 1, which Draw uses to shift body frames by 126 px and the bullet icon by 28
        /// px. Any other colour gives 0.
        /// </summary>
        private int TextureOffset
        {
            get
            {
                if (SporeColour == ReflectType.Yellow)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The field starts as yellow, but Initialize sets it to purple. The chaser stays yellow
        /// only if SetParameters is called after Initialize.
        /// </summary>
        ReflectType SporeColour = ReflectType.Yellow;

        /// <summary>
        /// Tint of the trailing after-images. Draw keeps its RGB and sets its own alpha for each
        /// image.
        /// </summary>
        private Color AfterImageColour
        {
            get
            {
                if (SporeColour == ReflectType.Yellow)
                {
                    return new Color(167, 89, 24);
                }
                else
                {
                    return new Color(143, 56, 130);
                }
            }
        }

        /// <summary>
        /// A respawning chaser gives no score and keeps updating off screen. Update then removes it
        /// once it is 160 px past the view, and die reports a player kill to the environment.
        /// </summary>
        public void SetParameters ( ReflectType sporeColour, bool isRespawningChaser = false )
        {
            SporeColour = sporeColour;
            if (isRespawningChaser)
            {
                pointWorth = 0;
                alwaysUpdate = true;
            }
        }

        /// <summary>
        /// Trail positions, ordered from nearest to farthest behind the spore. Initialize fills it
        /// with three entries.
        /// </summary>
        private List<Vector2> afterImageList = new List<Vector2>();
        /// <summary>
        /// Zero means no target has been picked yet, and while it holds, Update snaps the trail
        /// onto the spore.
        /// </summary>
        private Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Small jitter added to the drawn position. It eases toward targetOffsetVector, and a new
        /// target is rolled once it is within 1 px.
        /// </summary>
        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;

        float inGroundTimer;

        /// <summary>
        /// Draw scale of the bullet icon on the body. It drops after a shot and regrows each Update
        /// up to 5.
        /// </summary>
        float bulletScale = 5;

        public override void Initialize ()
        {
            // Resets the score, the colour and the respawn flag, so SetParameters must come after
            // this call.
            pointWorth = PointWorth_EnemyMedium;
            inGroundTimer = 0;
            alwaysUpdate = false;
            SporeColour = ReflectType.Purple;

            afterImageList.Clear();
            // Exactly three after-images. Draw fades each one by 32 alpha and shrinks it by 0.25
            // scale per index.
            for (int i = 0; i < 3; i++)
            {
                afterImageList.Add(Vector2.Zero);
            }

            attackPhase = 0;
            attackTimer = 0;
            // A zero target makes the next Update snap the trail onto the spore instead of
            // sweeping it in from the world origin.
            targetPosition = Vector2.Zero;

            bulletScale = 5;

            base.Initialize();
        }

        /// <summary>
        /// True only when the centre is more than 320 px inside every edge of the camera view.
        /// </summary>
        private bool IsSporeOnScreen
        {
            get
            {
                if (this.Center.X > Game1.Camera.ViewArea.Left + 320)
                {
                    if (this.Center.X < Game1.Camera.ViewArea.Right - 320)
                    {
                        if (this.Center.Y > Game1.Camera.ViewArea.Top + 320)
                        {
                            if (this.Center.Y < Game1.Camera.ViewArea.Bottom - 320)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public override void Update ( float elapsedTimeMilliseconds )
        {
            if (targetPosition == Vector2.Zero)
            {
                for (int i = 0; i < afterImageList.Count; i++)
                {
                    afterImageList[i] = this.Center;
                }
            }
            else
            {
                // Each later image follows more slowly, with factors 0.2, 0.15 and 0.1 times
                // TimeSpeed, so the third image lags most.
                float lerpPercentage = 0.2f;

                for (int i = 0; i < afterImageList.Count; i++)
                {
                    afterImageList[i] = Vector2.Lerp(afterImageList[i], this.Center, lerpPercentage * MIRIZOTimeEngine.TimeSpeed);

                    lerpPercentage -= 0.05f;
                }
            }

            if (attackPhase == 0)
            {
                GetNewPlayerTarget_MatchingReflectType(SporeColour);

                // Aims toward PlayerTarget with a random swing of −25 to +25 degrees, since the
                // upper bound of Next is exclusive.
                Vector2 randomDirection = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, PlayerTarget.Center), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-25, 26))));

                // The distance is random from half the _moveDistance up to just under all of it,
                // which is 240 to 479 px at the lowest level.
                targetPosition = this.Center + randomDirection * Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_moveDistance) / 2, MIRIZODifficultyEngine.GetValue(_moveDistance));

                attackPhase++;
                attackTimer = 0;
            }
            else
            {
                // Each update covers 10% of the remaining gap, so the spore slows as it nears the
                // point. For example, 300 px away gives a 30 px step, capped to 16 at the lowest
                // level.
                Vector2 moveVector = Vector2.Lerp(this.Center, targetPosition, 0.1f) - this.Center;

                int maxSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);

                if (moveVector.Length() > maxSpeed)
                {
                    moveVector = MIRIZOUtility.SafeNormalize(moveVector) * maxSpeed;
                }

                // The step is scaled by TimeSpeed after capping, so slowed time shortens it
                // further.
                center += moveVector * MIRIZOTimeEngine.TimeSpeed;

                if (attackPhase == 1)
                {
                    // A 10% step under 2 px means the spore is within 20 px of its target, which
                    // ends the glide.
                    if (moveVector.Length() < 2)
                    {
                        // On a successful roll the spore arms itself by exposing its colour as
                        // ReflectType, but only when well inside the view. Phase 2 follows whether
                        // or not it armed.
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfShooting)))
                        {
                            if (this.IsSporeOnScreen)
                            {
                                ReflectType = SporeColour;
                            }
                        }

                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else if (attackPhase == 2)
                {
                    attackTimer += elapsedTimeMilliseconds;

                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_shotWarning))
                    {
                        // Fires only while still armed. A perfect reflect during the warning sets
                        // Unreflectable and cancels the shot.
                        if (this.ReflectType != ReflectType.Unreflectable)
                        {
                            // Also requires the centre to be at least 128 px inside the left and
                            // right view edges.
                            if (this.Center.X > Game1.Camera.ViewArea.Left + 128)
                            {
                                if (this.Center.X < Game1.Camera.ViewArea.Right - 128)
                                {
                                    // Speed is shotSpeed to shotSpeed + 3, for example 12 to 15 at
                                    // the lowest level.
                                    Enemy.FireBullet(this.Center, PlayerTarget.Center, true,
                                                     Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_shotSpeed), MIRIZODifficultyEngine.GetValue(_shotSpeed) + 4),
                                                     BulletStyle.Ball96, SporeColour, 0, "AUTO", false);
                                    // Disarms after firing and shrinks the icon to 0.5. The clamp
                                    // later in the same Update raises it to 2 before it regrows.
                                    ReflectType = ReflectType.Unreflectable;
                                    bulletScale = 0.5f;
                                }
                            }
                        }

                        attackPhase++;
                        // A negative start adds up to 199 ms of random extra pause, so pauses
                        // vary.
                        attackTimer = -Game1.RandomNumber.Next(0, 200);
                    }
                }
                else
                {
                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_pauseTime))
                    {
                        // Returns to phase 0, which picks a new target on the next Update.
                        attackPhase = 0;
                        attackTimer = 0;
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // Only respawning chasers get this check. It sets alive directly instead of calling
            // die.
            if (AlwaysUpdate)
            {
                if (Center.X < Game1.Camera.ViewArea.Left - 160 || Center.X > Game1.Camera.ViewArea.Right + 160
                    || Center.Y < Game1.Camera.ViewArea.Top - 160 || Center.Y > Game1.Camera.ViewArea.Bottom + 160)
                {
                    this.alive = false;
                }
            }

            if (inGroundTimer > 0)
            {
                inGroundTimer -= elapsedTimeMilliseconds;
            }

            // Grows by 0.1 per update at TimeSpeed 1, so it climbs from 2 back to 5 in 30 updates.
            bulletScale = MathHelper.Clamp(bulletScale + 0.1f * MIRIZOTimeEngine.TimeSpeed, 2, 5);

            animTimer += elapsedTimeMilliseconds;
            // Body and after-image frames step every 125 ms through 0 to 2.
            if (animTimer >= 125)
            {
                animFrameX++;
                animTimer = 0;
            }
            // Wraps frame 3 back to 0 and also resets any value outside 0 to 2.
            if (animFrameX < 0 || animFrameX > 2)
            {
                animFrameX = 0;
            }

            if ((offsetVector - targetOffsetVector).Length() < 1)
            {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 8;
            }

            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            bulletAnimTimer += elapsedTimeMilliseconds;
            // The bullet icon alternates between two frames every 600 ms.
            if (bulletAnimTimer >= 600)
            {
                bulletAnimFrameX++;
                if (bulletAnimFrameX > 1)
                {
                    bulletAnimFrameX = 0;
                }

                bulletAnimTimer = 0;
            }
        }

        /// <summary>
        /// attackPhase runs 0 to pick, 1 to glide, 2 for the shot warning and 3 for the pause.
        /// attackTimer counts ms in phases 2 and 3.
        /// </summary>
        float attackTimer;
        int attackPhase;

        float animTimer;
        int animFrameX;
        int bulletAnimFrameX;
        float bulletAnimTimer;

        /// <summary>
        /// Any tile contact keeps the spore on the particle draw layer for 125 ms, as GetDrawOrder
        /// shows.
        /// </summary>
        protected override void onTileCollision_Ceiling ( Vector2 adjVector, int tileNumber )
        {
            inGroundTimer = 125;
        }

        protected override void onTileCollision_Floor ( Vector2 adjVector, int tileNumber )
        {
            inGroundTimer = 125;
        }

        protected override void onTileCollision_LeftSide ( Vector2 adjVector, int tileNumber )
        {
            inGroundTimer = 125;
        }

        protected override void onTileCollision_RightSide ( Vector2 adjVector, int tileNumber )
        {
            inGroundTimer = 125;
        }

        protected override void die ( bool killedByPlayer = true )
        {
            MIRIZOAudioEngine.PlaySound("Small Blob Die", this.Center);
            MIRIZOAudioEngine.PlaySound("Spore Enemy Bursts", this.Center, 0.7f);

            // The death particles come from the mine's static helper.
            E_OrganicSpore_Mine.MakeDeathParticles(this.Center, SporeColour == ReflectType.Yellow);

            // The respawn alert is sent only for a respawning chaser killed by the player.
            if (AlwaysUpdate)
            {
                if (killedByPlayer)
                {
                    MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.Spore);
                }
            }

            base.die(killedByPlayer);
        }

        public override void WasReflected_Perfect ( Vector2 reflectDirection, Player player )
        {
            // Set before the base call so that a shot waiting in phase 2 is cancelled.
            ReflectType = ReflectType.Unreflectable;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        Vector2 drawCenter => this.Center + FlinchVector + offsetVector;

        public override void Draw ( SpriteBatch spriteBatch )
        {
            // After-images are drawn first so the body covers them. Image i uses alpha 192 − 32i
            // and scale 4 − 0.25i, so the last one is 128 and 3.5.
            for (int i = 0; i < afterImageList.Count; i++)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, afterImageList[i] + FlinchVector + offsetVector, new Rectangle(596 + animFrameX * 42, 984, 42, 40),
                        new Color(AfterImageColour.R, AfterImageColour.G, AfterImageColour.B, ( byte ) (192 - (i * 32))), 0, new Vector2(21, 20), 4 - (i * 0.25f), SpriteEffects.None, 0);
            }

            // The body frame is drawn untinted, then the same frame from the row 40 px below is
            // drawn tinted with ReflectColour.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(670 + TextureOffset * 126 + animFrameX * 42, 770, 42, 40), Color.White,
                             0, new Vector2(21, 20), 4.5f, SpriteEffects.None, 0);

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(670 + TextureOffset * 126 + animFrameX * 42, 810, 42, 40), this.ReflectColour,
                             0, new Vector2(21, 20), 4.5f, SpriteEffects.None, 0);

            // Bullet icon on the body, using 14 px frames and 28 px per colour, scaled by
            // bulletScale.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(TextureOffset * 28 + bulletAnimFrameX * 14, 1010, 14, 14), new Color(255, 255, 255, 208),
                             0, new Vector2(7, 7), bulletScale, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
