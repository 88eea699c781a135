/*
 * Runs an endless-mode spore mine that arms when a player comes near or when it is hit, shakes
 * harder over a fuse, then bursts into a spread of bullets. Update keeps the state in attackPhase.
 * Phase 0 waits for a player within the trigger distance while the mine is in view, and any later
 * phase counts attackTimer up to the warning time, then calls die(false). die always spawns
 * particles and calls releaseBullets, so the burst also happens when the player kills the mine.
 * Draw shows three decorative bullets orbiting the body and a centre icon that hints at the
 * colours the burst may fire.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    public class E_OrganicSpore_Mine : EndlessEnemy
    {
        int bulletAnimFrameX;
        float bulletAnimTimer;

        float bulletRotationDeg;
        /// <summary>
        /// Phase angle for the orbit radius. The setter wraps it by a single ±360 step.
        /// </summary>
        public float BulletOffsetAngleDeg
        {
            get
            {
                return bulletOffsetAngleDeg;
            }
            set
            {
                bulletOffsetAngleDeg = value;

                if (bulletOffsetAngleDeg < 0)
                {
                    bulletOffsetAngleDeg += 360;
                }
                if (bulletOffsetAngleDeg > 360)
                {
                    bulletOffsetAngleDeg -= 360;
                }
            }
        }

        /// <summary>
        /// Rotation of the orbiting bullets, wrapped the same way and advanced by 0.5 × TimeSpeed
        /// degrees each update.
        /// </summary>
        private float BulletRotationDeg
        {
            get
            {
                return bulletRotationDeg;
            }
            set
            {
                bulletRotationDeg = value;

                if (bulletRotationDeg < 0)
                {
                    bulletRotationDeg += 360;
                }
                if (bulletRotationDeg > 360)
                {
                    bulletRotationDeg -= 360;
                }
            }
        }

        float bulletOffsetAngleDeg;

        /// <summary>
        /// Orbit radius in px, computed as 32 + 6·sin(angle), so it swings between 26 and 38. At
        /// TimeSpeed 1 one full swing takes 160 updates (360 / 2.25).
        /// </summary>
        private float BulletOffset
        {
            get
            {
                return 32 + ( float ) (Math.Sin(MathHelper.ToRadians(BulletOffsetAngleDeg)) * 6);
            }
        }

        /// <summary>
        /// Places a bullet BulletOffset px from drawCenter along "up" rotated by rotDeg. The sprite
        /// is turned by the same angle so it faces outward.
        /// </summary>
        private void drawBullet ( SpriteBatch spriteBatch, float rotDeg )
        {
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter + Vector2.Transform(new Vector2(0, -BulletOffset), Matrix.CreateRotationZ(MathHelper.ToRadians(rotDeg))),
            new Rectangle(TextureOffset * 28 + bulletAnimFrameX * 14, 1010, 14, 14), new Color(255, 255, 255, 208),
             MathHelper.ToRadians(rotDeg), new Vector2(7, 7), 3, SpriteEffects.None, 0);
        }

        /// <summary>
        /// One value per difficulty level, read through MIRIZODifficultyEngine.GetValue.
        /// </summary>
        int[] _triggerDistance = { 320, 400, 512, 640 }; 
        /// <summary>
        /// _explosionWarningTime is the fuse in ms. The burst fires _bulletCount bullets, each with
        /// the _chanceOfOppositeBullet roll of taking the other colour.
        /// </summary>
        int[] _explosionWarningTime = { 800, 700, 600, 500 };
        int[] _bulletCount = { 5, 6, 7, 8 };
        int[] _bulletSpeedMin = { 8, 8, 8, 8 };
        int[] _bulletSpeedMax = { 15, 16, 17, 19 };
        int[] _chanceOfOppositeBullet = { 0, 0, 10, 20 };

        public E_OrganicSpore_Mine ()
        {
            Width = 117;
            Height = 117;
            // Unlike the chaser, the score is set here rather than in Initialize. Health is twice
            // the chaser's.
            pointWorth = PointWorth_EnemyMajor;
            maxHealth = 16;
            damage = 10;
            knockback = 10;
        }

        public override int GetDrawOrder ()
        {
            // Uses the same 125 ms tile-contact rule as the chaser to choose the draw layer.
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
        /// Number of decorative orbiting bullets, independent of how many the burst fires.
        /// </summary>
        int BULLET_COUNT_VISUAL => 3;

        public override void Initialize ()
        {
            attackPhase = 0;
            attackTimer = 0;
            // Resets the colour to yellow, so a purple mine needs SetParameters after this call.
            SporeColour = ReflectType.Yellow;
            inGroundTimer = 0;
            base.Initialize();
        }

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

        ReflectType SporeColour = ReflectType.Yellow;

        public void SetParameters ( ReflectType sporeColour)
        {
            SporeColour = sporeColour;
        }

        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;

        public override void Update ( float elapsedTimeMilliseconds )
        {
            if (attackPhase == 0)
            {
                // Triggers only while the centre is inside the camera view and player one, or
                // player two in co-op, is within _triggerDistance.
                if (Game1.Camera.ViewArea.Contains(( int ) this.Center.X, ( int ) Center.Y))
                {
                    if (Vector2.Distance(Game1.Player.Center, Center) < MIRIZODifficultyEngine.GetValue(_triggerDistance) || (Game1.IsCoop && Vector2.Distance(Game1.PlayerTwo.Center, Center) < MIRIZODifficultyEngine.GetValue(_triggerDistance)))
                    {
                        // Exposing the colour arms the mine, and phase 1 then runs the fuse.
                        ReflectType = SporeColour;

                        MIRIZOAudioEngine.PlaySound("Spore Enemy Warn", Center);

                        attackPhase++;
                        attackTimer = 0;
                    }
                }
            }
            else
            {
                attackTimer += elapsedTimeMilliseconds;

                // Shake grows linearly with the fuse. At 400 of 800 ms it is 18, and it reaches 32
                // at detonation.
                ShakeIntensity = MathHelper.Lerp(4, 32, attackTimer / MIRIZODifficultyEngine.GetValue(_explosionWarningTime));

                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_explosionWarningTime))
                {
                    // Detonates as a non-player kill, but die still releases the bullets.
                    die(false);
                }
            }

            base.Update(elapsedTimeMilliseconds);

            if (inGroundTimer > 0)
            {
                inGroundTimer -= elapsedTimeMilliseconds;
            }

            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 125)
            {
                animFrameX++;
                animTimer = 0;
            }
            if (animFrameX < 0 || animFrameX > 2)
            {
                animFrameX = 0;
            }

            if ((offsetVector - targetOffsetVector).Length() < 1)
            {
                // The jitter target is scaled by 12, wider than the chaser's 8.
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 12;
            }

            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            // Both angles advance every update and drive the orbit drawn in Draw.
            BulletRotationDeg += 0.5f * MIRIZOTimeEngine.TimeSpeed;
            BulletOffsetAngleDeg += 2.25f * MIRIZOTimeEngine.TimeSpeed;

            bulletAnimTimer += elapsedTimeMilliseconds;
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

        float attackTimer;
        int attackPhase;
        float inGroundTimer;

        float animTimer;
        int animFrameX;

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

        protected override void onTakeDamage ( int damageAmount, Vector2 bulletDirection, int weaponCode )
        {
            // Any damage taken before arming starts the fuse at once, whatever the distance or
            // camera position.
            if (attackPhase < 1)
            {
                ReflectType = SporeColour;
                MIRIZOAudioEngine.PlaySound("Spore Enemy Warn", Center);
                attackPhase = 1;
                attackTimer = 0;
            }

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        protected override void die (bool killedByPlayer = true)
        {
            // The particles and the burst run on every death.
            MakeDeathParticles(Center, SporeColour == ReflectType.Yellow);

            releaseBullets();

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Public static so the chaser can use it too. isYellow moves the source rectangle 19 px
        /// down to the yellow row.
        /// </summary>
        public static void MakeDeathParticles ( Vector2 center, bool isYellow )
        {
            int srcY = 515;
            if (isYellow)
            {
                srcY += 19;
            }

            Vector2 randomDirection = Vector2.Zero;

            // Four particles, each with a random direction whose X is flipped when GetRandomBool()
            // is true. Each spawns 24× that direction out from the centre and moves at 7 to 13×
            // it. It uses one of three frames spaced 40 px apart, with scale 5.0 to 7.9 and
            // rotation 6 to 11.
            for (int i = 0; i < 4; i++)
            {
                randomDirection = MIRIZOUtility.GetRandomVector2(15, 100);
                if (MIRIZOUtility.GetRandomBool())
                {
                    randomDirection.X = randomDirection.X * -1;
                }

                MIRIZOParticleEngine.GetInstance().MakeParticle(center + randomDirection * 24, randomDirection * Game1.RandomNumber.Next(7, 14), 1.75f, new Rectangle(662 + Game1.RandomNumber.Next(0, 3) * 40, srcY, 20, 19),
                    null, Color.White, 255, 0f, scale: Game1.RandomNumber.Next(50, 80) * 0.1f, rotation: Game1.RandomNumber.Next(6, 12), rotationSpeed_inDeg: 0f, scaleFactor: 1f);
            }
        }

        private void releaseBullets ()
        {
            Game1.Camera.Shake(20, 0.95f);
            MIRIZOAudioEngine.PlaySound("Spore Enemy Bursts", Center, 1.25f);

            Vector2 directionVector = Vector2.Zero;

            // Starts from a random angle of 0 to 359 and steps each bullet 70 to 109 degrees
            // further, so consecutive bullets are roughly a quarter turn apart. For example, 300 +
            // 90 = 390 wraps to 30.
            int rotDeg = Game1.RandomNumber.Next(0, 360);

            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_bulletCount); i++)
            {
                rotDeg += Game1.RandomNumber.Next(70, 110);
                if (rotDeg > 360)
                {
                    rotDeg -= 360;
                }

                // Rotating "up" (0, −1) by rotDeg gives a unit direction.
                directionVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(rotDeg)));

                ReflectType type = SporeColour;
                // A successful roll turns yellow into purple and any other colour into yellow.
                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfOppositeBullet)))
                {
                    if (SporeColour == ReflectType.Yellow)
                    {
                        type = ReflectType.Purple;
                    }
                    else
                    {
                        type = ReflectType.Yellow;
                    }
                }

                // The cheat flag is applied last and overrides the colour choice.
                if (MIRIZOCheatEngine.UnreflectableBullets)
                {
                    type = ReflectType.Unreflectable;
                }

                // Each bullet spawns 48 px out and aims at the point 512 px out on the same line.
                // Its speed is from the minimum to one below the maximum, so 8 to 14 at the lowest
                // level.
                Enemy.FireBullet(Center + directionVector * 48, Center + directionVector * 512, false, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_bulletSpeedMin), MIRIZODifficultyEngine.GetValue(_bulletSpeedMax)), BulletStyle.Ball96, type, 0, string.Empty, false);
            }
        }

        /// <summary>
        /// Adds ShakeVector, which the chaser's draw position does not, so the fuse shows as
        /// shaking.
        /// </summary>
        Vector2 drawCenter => this.Center + FlinchVector + ShakeVector + offsetVector;

        public override void Draw ( SpriteBatch spriteBatch )
        {
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(670 + TextureOffset * 126 + animFrameX * 42, 770, 42, 40), Color.White, 
                             0, new Vector2(21, 20), 4.5f, SpriteEffects.None, 0);

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(670 + TextureOffset * 126 + animFrameX * 42, 810, 42, 40), this.ReflectColour,
                             0, new Vector2(21, 20), 4.5f, SpriteEffects.None, 0);

            // The centre icon shows the spore's own colour when no opposite bullets can fire at
            // this level. Otherwise it shows the other colour, using 1 − TextureOffset.
            if (MIRIZODifficultyEngine.GetValue(_chanceOfOppositeBullet) <= 0)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(TextureOffset * 28 + bulletAnimFrameX * 14, 1010, 14, 14), new Color(255, 255, 255, 208),
                             0, new Vector2(7, 7), 4, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter, new Rectangle(( 1 - TextureOffset ) * 28 + bulletAnimFrameX * 14, 1010, 14, 14), new Color(255, 255, 255, 208),
                             0, new Vector2(7, 7), 4, SpriteEffects.None, 0);
            }
            
            // The orbiting bullets are spaced 120 degrees apart and all turn together with
            // BulletRotationDeg.
            for (int i = 0; i < BULLET_COUNT_VISUAL; i++)
            {
                drawBullet(spriteBatch, BulletRotationDeg + (360f / BULLET_COUNT_VISUAL) * i);
            }

            base.Draw(spriteBatch);
        }
    }
}
