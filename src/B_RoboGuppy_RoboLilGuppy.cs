/*
 * A small homing minion whose stats come from difficulty values keyed by B_RoboGuppy's constants.
 * Normally it eases toward a random point offset around the player target that matches its colour.
 * After TriggerMalfunction it slows, shakes and plays damage frames until the warning time runs
 * out, then fires one Blast96 bullet in its colour and may die. It is removed without dying when
 * it leaves the room's sides or bottom, and death bullets are fired only when the player kills it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_RoboGuppy_RoboLilGuppy : Boss
    {
        private Texture2D spriteSheet;

        private float animTimer;
        private int bodyFrameX;

        /// <summary>
        /// Selects the target player, the bullet colour, the particle row and the sprite row.
        /// </summary>
        private ReflectType enemyColour;

        /// <summary>
        /// Milliseconds left before the shot. Any value above 0 means the minion is malfunctioning.
        /// </summary>
        private float malfunctionTimer;

        /// <summary>
        /// Offset added to the target's centre. Zero means a new one must be picked.
        /// </summary>
        private Vector2 targetPositionOffset = Vector2.Zero;

        public B_RoboGuppy_RoboLilGuppy()
        {
            Width = 64;
            Height = 64;
            weight = 0;
            maxHealth = MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyHealth);
            damage = MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyDamage);
            knockback = 10;
            alwaysUpdate = true;
            blocksBigShots = false;
            collidesWithEntities = true;
        }

        public override int GetDrawOrder()
        {
            return 250;
        }


        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboGuppy");
            base.loadContent();
        }

        private Vector2 TargetPosition
        {
            get
            {
                return PlayerTarget.Center + targetPositionOffset;
            }
        }
        
        public override void Initialize()
        {
            maxHealth = MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyHealth);
            damage = MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyDamage);
            // Next's upper bound is exclusive, so the +1 makes the maximum inclusive; for example,
            // a minimum of 8 and a maximum of 12 gives 8..12.
            moveSpeed = Game1.RandomNumber.Next(
                MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyMoveSpeedMin),
                MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyMoveSpeedMax)+1);

            // Caps the speed at 14 when the player is Player_Valentine.
            if (Game1.Player is Player_Valentine && moveSpeed > 14)
            {
                moveSpeed = 14;
            }
            animTimer = 0;
            bodyFrameX = 0;
            malfunctionTimer = 0;
            
            // Defaults to purple. AssignColour can be called again afterwards to change colour and
            // retarget.
            AssignColour(ReflectType.Purple);
            targetPositionOffset = Vector2.Zero;
            base.Initialize();
        }

        public void AssignColour(ReflectType reflectType)
        {
            enemyColour = reflectType;
            GetNewPlayerTarget_MatchingReflectType(enemyColour);
        }
        private int moveSpeed= 6;

        private Vector2 shakeOffset = Vector2.Zero;
        public bool IsMalfunctioning
        {
            get
            {
                if (malfunctionTimer > 0) return true;
                else return false;
            }
        }
        public void TriggerMalfunction(int shotWarning)
        {
            // A trigger during an active countdown is ignored, so the warning cannot be extended.
            // Frame 3 is the first damage frame.
            if (malfunctionTimer > 0) return;
            malfunctionTimer = shotWarning;
            bodyFrameX = 3;
        }
        
        private Vector2 particleDirection = Vector2.Zero;
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (malfunctionTimer <= 0)
            {
                bodyFrameX = 0;
                animTimer = 0;
                shakeOffset = Vector2.Zero;
                
                // Picks a new offset when none is set, when within 64 px of the current point, or
                // when touching a wall or the ground. Its length falls between a tenth of the
                // difficulty maximum and that maximum.
                if (targetPositionOffset == Vector2.Zero || (Center - TargetPosition).Length() <= 64 || OnWall || OnGround)
                {
                    targetPositionOffset = MIRIZOUtility.GetRandomVector2() *
                                           Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyOffsetMax)/10,
                                               (int) MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyOffsetMax));
                }
                
                // Eases velocity 4% per frame toward moveSpeed along the line to the target point;
                // for example, from rest toward 10 the first frame gives 0.4.
                velocity = Vector2.Lerp(velocity,
                    MIRIZOUtility.NormalizedVectorFacingTarget(Center, TargetPosition)*(float)moveSpeed
                    , 0.04f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                // Loses 25% of its speed every malfunction frame, so it drifts to a near stop.
                velocity *= 0.75f;

                shakeOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                shakeOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * Game1.RandomNumber.Next(2, 5);
                
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 41)
                {
                    animTimer = 0;
                    ++bodyFrameX;
                    // Loops frames 3 and 4 every 41 ms, spawning a damage particle on each step.
                    if (bodyFrameX >= 5) bodyFrameX = 3;
                    makeDamageParticle();
                }
                
                malfunctionTimer -= elapsedTimeMilliseconds;
                // When the countdown crosses 0, it fires at the target's current centre. Resetting
                // the timer to 0 returns the minion to homing on the next update.
                if (malfunctionTimer <= 0)
                {
                    malfunctionTimer = 0;
                    Enemy.FireBullet(Center, PlayerTarget.Center, true, MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyBulletSpeed), BulletStyle.Blast96, enemyColour);
                    if (MIRIZODifficultyEngine.GetValue(B_RoboGuppy._lilGuppyDieOnShoot))
                    {
                        die(false);
                    }
                }
                
            }

            
            
            
            base.Update(elapsedTimeMilliseconds);
            
            
            // Leaving past the left, right or bottom bound clears alive without calling die; the
            // top is not checked.
            if (Center.X < BossRoom_MinX || Center.X > BossRoom_MaxX || Center.Y > BossRoom_MaxY)
            {
                alive = false;
            }
        }

        protected override bool isRelevant(Entity entity)
        {
            // Returns true only for other minions of this type that the base check also accepts.
            if (entity is B_RoboGuppy_RoboLilGuppy && base.isRelevant(entity))
            {
                return true;
            }

            return false;
        }

        private void makeDamageParticle()
        {
            particleDirection = MIRIZOUtility.GetRandomVector2();

            int particleYOffset = 17;
            // Blue uses the shard row at y 32, and every other colour uses y 17.
            if ((int) enemyColour == (int) ReflectType.Blue) particleYOffset = 32;
            
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center + particleDirection * Game1.RandomNumber.Next(16,32),
                particleDirection * Game1.RandomNumber.Next(4, 10),
                0,
                new Rectangle(234, particleYOffset, 6, 17),
                new Vector2(2,2),
                Color.White,
                255,
                0,
                MIRIZOUtility.Vector2ToRadians(particleDirection),
                0,
                4,
                1,
                Game1.RandomNumber.Next(20,40),
                3,
                true,
                0,
                -1,
                false,
                false
            );
        }
        
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            makeDamageParticle();
            
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Spawns the same debris as die but plays no sound, fires no death bullets and skips
        /// base.die, clearing alive directly.
        /// </summary>
        public void KillMe()
        {
            particleDirection = MIRIZOUtility.GetRandomVector2();
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center,
                particleDirection,
                0,
                new Rectangle(0, 26, 26, 26),
                null,
                Color.White,
                255,
                0,
                MIRIZOUtility.Vector2ToRadians(particleDirection),
                0,
                4.25f,
                1,
                20,
                7,
                true,
                0,
                -1,
                true,
                false
            );

            for (int i = 0; i < 3; ++i)
            {
                makeDamageParticle();
            }

            alive = false;
        }
        
        protected override void die(bool killedByPlayer = true)
        {
            // Death bullets fire only on a player kill, not when the minion dies after shooting.
            if (killedByPlayer)
            {
                fireDeathBullets(Enemy.DeathBulletStyle.Single, enemyColour);
            }
            
            particleDirection = MIRIZOUtility.GetRandomVector2();
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center,
                particleDirection,
                0,
                new Rectangle(0, 26, 26, 26),
                null,
                Color.White,
                255,
                0,
                MIRIZOUtility.Vector2ToRadians(particleDirection),
                0,
                4.25f,
                1,
                20,
                7,
                true,
                0,
                -1,
                true,
                false
            );
            
            for (int i = 0; i < 3; ++i)
            {
                makeDamageParticle();
            }
            
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);

            base.die(killedByPlayer);
        }
        
        public override void Draw(SpriteBatch spriteBatch)
        {
            
            int yFrame = 51*4;
            // Sprite rows sit at y 204 by default, 408 for blue and 452 for yellow. Each frame is
            // 44 px square with origin (22, 22) and is drawn at scale 4.
            if (enemyColour == ReflectType.Blue) yFrame += 51 *4;
            if (enemyColour == ReflectType.Yellow) yFrame = 113 * 4;
            
            // At rest it draws column 1, then a second layer from column 2 shifted 12 px along the
            // direction of travel.
            if (bodyFrameX == 0)
            {
                spriteBatch.Draw(spriteSheet, Center + shakeOffset + FlinchVector, 
                    new Rectangle (11*4, yFrame, 11*4, 11*4), 
                    Color.White, 0, new Vector2 (11*2, 11*2), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, Center + shakeOffset + FlinchVector + MIRIZOUtility.SafeNormalize(Velocity) * 12, 
                    new Rectangle (22*4, yFrame, 11*4, 11*4), 
                    Color.White, 0, new Vector2 (11*2, 11*2), 4, SpriteEffects.None, 0);
            }
            else
            {
                // While malfunctioning, the whole sprite is taken from the damage column
                // bodyFrameX.
                spriteBatch.Draw(spriteSheet, Center + shakeOffset + FlinchVector, 
                    new Rectangle (bodyFrameX * 11 * 4, yFrame, 11 * 4, 11 * 4), 
                    Color.White, 0, new Vector2 (11*2, 11*2), 4, SpriteEffects.None, 0);
            }
            
            base.Draw(spriteBatch);
        }
    }
}
