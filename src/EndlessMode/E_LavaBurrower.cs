/*
 * An endless-mode enemy that steers toward the player while touching tiles and leaps upward when
 * the player is above it and within horizontal range, with health, speed and leap strength taken
 * from per-difficulty tables. Burrowed state is rebuilt every update: Update clears inGround just
 * before base.Update, and the four tile-collision overrides set it again, so the next update
 * counts as underground only if a tile collision was reported after that reset. While burrowed it
 * uses a light weight, leaves a rock trail and may leap; out of the tiles it switches back to its
 * heavy weight until it touches terrain again. A burrowed instance outside the padded camera area
 * skips its whole update, and Draw rotates the sprite to follow its velocity.
 */
using System;
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II.EndlessMode
{
    public class E_LavaBurrower : EndlessEnemy
    {
        public E_LavaBurrower()
            : base()
        {
            this.Width = 80;
            this.Height = 80;
            
            this.weight = 1.5F;
            this.pointWorth = PointWorth_EnemyMajor;

            this.collidesWithPassThruTiles = true;

            // Health is read here and again in Initialize, so the value used comes from the
            // difficulty in effect when Initialize runs.
            this.maxHealth = MIRIZODifficultyEngine.GetValue(_health);
            this.damage = 10;
            this.knockback = 16;
        }

        /// <summary>
        /// Milliseconds since the last trail rock was spawned while burrowing; reset to 0 once it
        /// reaches 83.
        /// </summary>
        private float fxTimer = 0;

        private float animTimer = 0;
        /// <summary>
        /// Animation row index, cycling 0 to 3 every 62 ms and selecting a 32 px row of the sprite
        /// strip in Draw.
        /// </summary>
        private int animFrameY = 0;

        /// <summary>
        /// Per-difficulty tables with four entries each, read through
        /// MIRIZODifficultyEngine.GetValue.
        /// </summary>
        private int[] _health = new int[4] { 14, 14, 14, 14 };
        private int[] _moveSpeed = new int[4] { 12, 14, 15, 16 };
        private int[] _leapBoundary = new int[4] { 512, 640, 704, 768 };
        private int[] _leapSpeedMin = new int[4] { 10, 10, 10, 10 };
        private int[] _leapSpeedMax = new int[4] { 17, 18, 20, 22 };

        /// <summary>
        /// Holds the previous update's inGround so Update can detect the moment of re-entering
        /// tiles; both start true so a fresh instance does not play the burrow sound on its first
        /// update.
        /// </summary>
        private bool previousInGround = true;
        private bool inGround = true;
        private bool isFacingRight = true;

        public override int GetDrawOrder()
        {
            return 650;
        }

        public override void Initialize()
        {
            // Restores the burrowed starting state, difficulty health and heavy weight before the
            // base setup runs.
            this.maxHealth = MIRIZODifficultyEngine.GetValue(_health);
            
            this.inGround = true;
            this.previousInGround = true;
            this.isFacingRight = true;
            this.weight = 1.5F;

            this.fxTimer = 0;

 	        base.Initialize();
        }

        public void SetParameters(bool isFacingRight)
        {
            // Initialize resets facing to right, so this has to be called after Initialize; Update
            // also overwrites it whenever X velocity is nonzero.
            this.isFacingRight = isFacingRight;
        }

        private void makeRockParticle(Vector2 offset, bool inBackground)
        {
            // Spawns one rock pushed outward along a random direction: it starts 16 times that
            // direction from the centre plus offset, moves at that direction times a random
            // factor, and takes its frame in 60 px steps from x 200.
            var dir = MIRIZOUtility.GetRandomVector2(-40, 41);

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center + offset + dir * 16,
                dir * Game1.RandomNumber.Next(8, 16),
                1F,
                new Rectangle(200 + Game1.RandomNumber.Next(0, 3) * 60, 638, 30, 30),
                default(Vector2?),
                Color.White,
                255,
                0,
                Game1.RandomNumber.Next(0, 360),
                Game1.RandomNumber.Next(-8, 9),
                4F,
                0.95F,
                8,
                1,
                true,
                0,
                -1,
                inBackground,
                true
            );
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (this.inGround)
            {
                // Burrowed logic runs only while the centre is inside the camera view shrunk by
                // the padding, with an extra 128 px vertical margin; otherwise the early return
                // freezes the enemy entirely (no physics, animation or facing change) with
                // inGround left true until the camera brings it in range.
                if (
                    (this.Center.Y >= Game1.Camera.ViewArea.Top + Game1.Camera.Padding_Vertical + 128) &&
                    (this.Center.Y <= Game1.Camera.ViewArea.Bottom - Game1.Camera.Padding_Vertical - 128) &&
                    (this.Center.X >= Game1.Camera.ViewArea.Left + Game1.Camera.Padding_Horizontal) &&
                    (this.Center.X <= Game1.Camera.ViewArea.Right - Game1.Camera.Padding_Horizontal)
                   )
                {
                    // Re-entering the ground after an airborne update plays the burrow sound and
                    // throws three background rocks.
                    if (!this.previousInGround)
                    {
                        MIRIZOAudioEngine.PlaySound(
                            "Bug burrow",
                            this.Center,
                            1F,
                            -99F,
                            false
                        );

                        for (int par = 0; par < 3; par++)
                        {
                            this.makeRockParticle(Vector2.Zero, true);
                        }
                    }

                    // Trail: one foreground rock 48 px below the centre about every 83 ms spent
                    // burrowing.
                    this.fxTimer += elapsedTimeMilliseconds;

                    if (this.fxTimer >= 83)
                    {
                        this.makeRockParticle(new Vector2(0, 48), false);

                        this.fxTimer = 0;
                    }

                    this.weight = 0.25F;

                    // Desired velocity is the unit direction to the player times the difficulty
                    // move speed (12 to 16).
                    Vector2 target = MIRIZOUtility.NormalizedVectorFacingTarget(
                        this.Center,
                        this.PlayerTarget.Center
                    ) * MIRIZODifficultyEngine.GetValue(_moveSpeed);

                    // Eases toward it at 5% of the gap on X and 10% on Y per update, scaled by
                    // TimeSpeed; for example an X velocity of 0 with a target of 12 becomes 0.6
                    // after one update at TimeSpeed 1.
                    this.velocity.X = MathHelper.Lerp(this.velocity.X, target.X, 0.05F * MIRIZOTimeEngine.TimeSpeed);
                    this.velocity.Y = MathHelper.Lerp(this.velocity.Y, target.Y, 0.1F * MIRIZOTimeEngine.TimeSpeed);

                    // With the player above (smaller Y), downward speed is capped at 20.
                    if (this.PlayerTarget.Center.Y < this.Center.Y && this.Velocity.Y > 20F)
                    {
                        this.velocity.Y = 20F;
                    }

                    // A leap needs the player within the leap boundary horizontally (512 to 768 px
                    // by difficulty) and above, with the enemy already rising slower than
                    // leapSpeedMin; it then gets a random upward speed from the min and max
                    // tables, and if that roll is at least leapSpeedMin the speed test fails
                    // afterwards, so the leap is not reapplied every update.
                    if (
                        (Math.Abs(this.PlayerTarget.Center.X - this.Center.X) < MIRIZODifficultyEngine.GetValue(_leapBoundary))
                       )
                    {
                        if (this.PlayerTarget.Center.Y < this.Center.Y && this.Velocity.Y < 0 && this.Velocity.Y > -MIRIZODifficultyEngine.GetValue(_leapSpeedMin))
                        {
                            this.velocity.Y = -Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_leapSpeedMin), MIRIZODifficultyEngine.GetValue(_leapSpeedMax));

                            MIRIZOAudioEngine.PlaySound(
                                "Bug Unburrow jump",
                                this.Center,
                                1F,
                                -99F,
                                false
                            );

                            for (int par = 0; par < 3; par++)
                            {
                                this.makeRockParticle(Vector2.Zero, true);
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Airborne: heavy weight until a tile collision marks it burrowed again.
                this.weight = 1.5F;
            }

            // Facing follows the sign of X velocity; exactly 0 keeps the previous facing.
            if (this.Velocity.X < 0)
            {
                this.isFacingRight = false;
            }
            if (this.Velocity.X > 0)
            {
                this.isFacingRight = true;
            }

            // Cleared before base.Update so that only a tile contact reported after this point,
            // through the collision overrides, marks the next update as underground.
            this.previousInGround = this.inGround;
            this.inGround = false;

            base.Update(elapsedTimeMilliseconds);

            this.animTimer += elapsedTimeMilliseconds;
            // Advances the animation row every 62 ms, wrapping from 3 back to 0.
            if (this.animTimer >= 62)
            {
                this.animFrameY++;
                if (this.animFrameY > 3)
                {
                    this.animFrameY = 0;
                }

                this.animTimer = 0;
            }
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound(
                "Bug Get Hit",
                this.Center,
                1F,
                -99F,
                false
            );

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        private void spawnDeathParticles()
        {
            // Death effects go to the background layer unless the enemy died while touching tiles.
            bool inBackground = true;
            if (this.inGround)
                inBackground = false;

            // One large 62 px burst at the centre, followed by three 26 px fragments with falling
            // speed factors (16, 12, 8) and scales (4, 3.5, 3).
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.center,
                Vector2.Zero,
                0F,
                new Rectangle(
                    264, 174,
                    62, 62
                ),
                default(Vector2?),
                Color.White,
                255,
                18F,
                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                0F,
                3.75F,
                1.025F,
                1,
                0,
                false,
                0,
                -1,
                inBackground,
                false
            );

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center + MIRIZOUtility.GetRandomVector2() * 24,
                MIRIZOUtility.GetRandomVector2(-50, 50) * 16,
                1F,
                new Rectangle(
                    384, 326,
                    26, 26
                ),
                default(Vector2?),
                Color.White,
                255,
                0,
                Game1.RandomNumber.Next(0, 360),
                Game1.RandomNumber.Next(-7, 8),
                4F,
                0.98F,
                1,
                0,
                false,
                0,
                Game1.RandomNumber.Next(100, 300),
                inBackground,
                false
            );

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center + MIRIZOUtility.GetRandomVector2() * 24,
                MIRIZOUtility.GetRandomVector2(-50, 50) * 12,
                1F,
                new Rectangle(
                    384, 326,
                    26, 26
                ),
                default(Vector2?),
                Color.White,
                255,
                0,
                Game1.RandomNumber.Next(0, 360),
                Game1.RandomNumber.Next(-7, 8),
                3.5F,
                0.98F,
                1,
                0,
                false,
                0,
                Game1.RandomNumber.Next(100, 300),
                inBackground,
                false
            );

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center + MIRIZOUtility.GetRandomVector2() * 24,
                MIRIZOUtility.GetRandomVector2(-50, 50) * 8,
                1F,
                new Rectangle(
                    384, 326,
                    26, 26
                ),
                default(Vector2?),
                Color.White,
                255,
                0,
                Game1.RandomNumber.Next(0, 360),
                Game1.RandomNumber.Next(-7, 8),
                3F,
                0.98F,
                1,
                0,
                false,
                0,
                Game1.RandomNumber.Next(100, 300),
                inBackground,
                false
            );
        }

        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound(
                "Bug Die",
                this.Center,
                1F,
                -99F,
                false
            );
            
            this.spawnDeathParticles();

            base.die(killedByPlayer);
        }

        public bool InGroundSFX
        {
            get
            {
                // True if either this or the previous update was underground, so a single update
                // without tile contact does not clear it.
                return this.inGround || this.previousInGround;
            }
        }

        protected override void onTileCollision_Ceiling(
            Vector2 adjVector,
            int tileNumber
        )
        {
            // Tile contact on any side, ceiling and walls included, counts as being in the ground.
            this.inGround = true;
        }

        protected override void onTileCollision_Floor(
            Vector2 adjVector,
            int tileNumber
        )
        {
            this.inGround = true;
        }

        protected override void onTileCollision_LeftSide(
            Vector2 adjVector,
            int tileNumber
        )
        {
            this.inGround = true;
        }

        protected override void onTileCollision_RightSide(
            Vector2 adjVector,
            int tileNumber
        )
        {
            this.inGround = true;
        }

        /// <summary>
        /// Flipped when facing left; paired with rotationOffsetRad (-90 degrees facing right, +90
        /// facing left) so the sprite stays aligned with its travel angle either way.
        /// </summary>
        private SpriteEffects spriteEffects
        {
            get
            {
                if (this.isFacingRight)
                {
                    return SpriteEffects.None;
                }
                else
                {
                    return SpriteEffects.FlipHorizontally;
                }
            }
        }

        private float rotationOffsetRad
        {
            get
            {
                if (this.isFacingRight)
                {
                    return MathHelper.ToRadians(-90);
                }
                else
                {
                    return MathHelper.ToRadians(90);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Drawn from row y 160 plus 32 per frame, rotated to the velocity angle plus the
            // facing offset around the frame centre (30, 16), scaled 4 and shifted by
            // FlinchVector.
            spriteBatch.Draw(
                MIRIZOResource.TextureEnemy,
                this.Center + this.FlinchVector,
                new Rectangle(
                    800, 160 + this.animFrameY * 32,
                    60, 32
                ),
                Color.White,
                MIRIZOUtility.Vector2ToRadians(this.Velocity) + this.rotationOffsetRad,
                new Vector2(30, 16),
                4,
                this.spriteEffects,
                0
            );


            base.Draw(spriteBatch);
        }
    }
}
