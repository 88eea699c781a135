/*
 * A flying enemy that steers toward a point above and beside its target player and fires single
 * bullets on a two-phase timer. Hand-placed drones idle until a player comes within SIGHT_RADIUS
 * or they take damage. Drones set up through SetParameters with isHandPlaced false start active,
 * keep updating and give no points. A kill of one of those by a player is reported to the endless
 * environment. The shot cycle makes the drone reflectable only during the warning before each
 * bullet. The animation frame drives both the sprite bob and nothing else.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Small security drone. Hand-placed drones wait until a player comes near or they are hit;
    /// drones thrown in by the security alarm chase at once and only score as a respawning enemy.
    /// It hovers around its target and fires single blasts on a timer.
    /// </summary>
    public class E_SecurityDrone : EndlessEnemy
    {
        /// <summary>
        /// Cap on the per-update move vector while closing on the hover point.
        /// </summary>
        int[] _moveSpeed = { 6, 7, 8, 9 };
        /// <summary>
        /// The lower bound of the random wait between shots, in milliseconds, drawn again after
        /// each shot.
        /// </summary>
        int[] _timeBetweenShotsMin = { 1800, 1600, 1400, 1100 };
        /// <summary>
        /// The upper bound of that random wait; it is exclusive, as in Next.
        /// </summary>
        int[] _timeBetweenShotsMax = { 2600, 2400, 2000, 1600 };
        int[] _shotSpeed = { 8, 9, 11, 13 };
        /// <summary>
        /// Milliseconds the drone stays reflectable before each shot.
        /// </summary>
        int[] _shootWarning = { 700, 600, 500, 400 };

        private int MOVE_SPEED => MIRIZODifficultyEngine.GetValue(_moveSpeed);
        private int SHOT_SPEED => MIRIZODifficultyEngine.GetValue(_shotSpeed);
        private int SHOOT_WARNING_TIME => MIRIZODifficultyEngine.GetValue(_shootWarning);
        /// <summary>
        /// Distance of the hover point from the target's centre, in pixels.
        /// </summary>
        private int HOVER_DISTANCE => 420;

        /// <summary>
        /// Set by SetParameters. It is the bullet colour and the drone's ReflectType during a shot
        /// warning; Yellow also picks the second sprite column.
        /// </summary>
        ReflectType enemyColour;
        bool isHandPlaced;
        bool isActive;
        bool isFacingRight = true;
        Vector2 hoverOffset = Vector2.Zero;
        float hoverTimer;
        int shotPhase;
        float shotTimer;
        float animTimer;
        int animFrameX;

        public E_SecurityDrone() : base()
        {
            Width = 64; Height = 64;
            maxHealth = 4;
            damage = 10;
            knockback = 10;
            weight = 0;
            pointWorth = PointWorth_EnemyMinor;
            collidesWithPassThruTiles = false;
        }

        public override int GetDrawOrder()
        {
            return 560;
        }

        public override void Initialize()
        {
            enemyColour = ReflectType.Purple;
            ReflectType = ReflectType.Unreflectable;
            isHandPlaced = true;
            isActive = false;
            shotPhase = 0;
            // The first shot warning begins after 600 to 1199 ms of being active, because the
            // timer only runs while active.
            shotTimer = Game1.RandomNumber.Next(600, 1200);
            hoverTimer = 0;
            // The default hover point is straight above the target.
            hoverOffset = new Vector2(0, -HOVER_DISTANCE);
            base.Initialize();
        }

        /// <summary>
        /// isHandPlaced: false for drones the security alarm throws in; those chase at once and
        /// score as a respawning enemy.
        /// </summary>
        public void SetParameters(ReflectType droneColour, bool isHandPlaced, bool isFacingRight)
        {
            enemyColour = droneColour;
            this.isHandPlaced = isHandPlaced;
            this.isFacingRight = isFacingRight;
            alwaysUpdate = !isHandPlaced;
            pointWorth = isHandPlaced ? PointWorth_EnemyMinor : 0;
            // The target is chosen here. A thrown drone, already active, starts chasing it on the
            // next Update without any sight check.
            GetNewPlayerTarget_Nearest();
            isActive = !isHandPlaced;
        }

        protected float SIGHT_RADIUS => Game1.Camera.ViewArea.Width * 0.55f;

        public override void Update(float elapsedTimeMilliseconds)
        {
            if (isActive)
            {
                // Picks a new spot around the target now and then, above it and to either side.
                hoverTimer -= elapsedTimeMilliseconds;
                if (hoverTimer <= 0)
                {
                    // Next(-70, 71) gives whole degrees from -70 to 70. Rotating (0, -420) by 70
                    // degrees puts the point about 395 pixels to the side and 144 above.
                    float angle = MathHelper.ToRadians(Game1.RandomNumber.Next(-70, 71));
                    hoverOffset = Vector2.Transform(new Vector2(0, -HOVER_DISTANCE), Matrix.CreateRotationZ(angle));
                    hoverTimer = Game1.RandomNumber.Next(700, 1400);
                }

                // The drone moves 5% of the remaining gap per update. At 400 pixels away that is
                // 20, which the next line caps to MOVE_SPEED.
                Vector2 moveVector = Vector2.Lerp(Center, PlayerTarget.Center + hoverOffset, 0.05f) - Center;
                if (moveVector.Length() > MOVE_SPEED) moveVector = MIRIZOUtility.SafeNormalize(moveVector) * MOVE_SPEED;
                // Velocity eases 15% of the way toward the move vector, scaled by TimeSpeed, so
                // changes to time speed also slow the steering.
                velocity = Vector2.Lerp(Velocity, moveVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                isFacingRight = PlayerTarget.Center.X > Center.X;

                #region Shooting
                // Phase 0 counts a random wait down; phase 1 counts the warning up from zero and
                // then fires.
                if (shotPhase == 0)
                {
                    ReflectType = ReflectType.Unreflectable;
                    shotTimer -= elapsedTimeMilliseconds;
                    if (shotTimer <= 0)
                    {
                        // Reflectable only during the warning before its shot.
                        ReflectType = enemyColour;
                        shotTimer = 0;
                        shotPhase++;
                    }
                }
                else
                {
                    // With a warning of 500 ms, the bullet leaves 500 ms after the drone became
                    // reflectable.
                    shotTimer += elapsedTimeMilliseconds;
                    if (shotTimer >= SHOOT_WARNING_TIME)
                    {
                        // The bullet is aimed at the target's centre at the moment of firing, not
                        // where the target was when the warning began.
                        Enemy.FireBullet(Center, PlayerTarget.Center, true, SHOT_SPEED, BulletStyle.Blast64, enemyColour, 0, "AUTO", true);
                        ReflectType = ReflectType.Unreflectable;
                        shotPhase = 0;
                        shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_timeBetweenShotsMin), MIRIZODifficultyEngine.GetValue(_timeBetweenShotsMax));
                    }
                }
                #endregion
            }
            else
            {
                // An idle drone drifts to a stop, losing 10% of its velocity per update.
                velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                if ((Game1.Player.Center - Center).Length() < SIGHT_RADIUS)
                {
                    isActive = true;
                    SetPlayerTarget(Game1.Player);
                }
                // As with player one, this check runs second, so player two wins when both are in
                // range.
                if (Game1.IsCoop) if ((Game1.PlayerTwo.Center - Center).Length() < SIGHT_RADIUS)
                    {
                        isActive = true;
                        SetPlayerTarget(Game1.PlayerTwo);
                    }
            }

            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;
            // Six frames of 83 ms make a cycle of about half a second, which Draw turns into the
            // bob.
            if (animTimer >= 83)
            {
                animFrameX++;
                if (animFrameX > 5) animFrameX = 0;
                animTimer = 0;
            }
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Robo Squid Get Hit", Center);
            // A hit wakes a hand-placed drone even when no player is in sight, and it targets the
            // nearest player.
            if (!isActive) { isActive = true; GetNewPlayerTarget_Nearest(); }
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 1, 4);
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);
            // Only thrown drones killed by a player are reported to the environment; hand-placed
            // ones score through pointWorth instead.
            if (killedByPlayer && !isHandPlaced)
                MIRIZOEndlessModeEngine.CurrentEnvironment.Alert_KilledRespawningEnemy(EndlessEnvironment.EndlessRespawningEnemyType.Drone);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// 1 for Yellow and 0 for any other colour; it shifts the head's source rectangle by one
        /// 34-pixel column.
        /// </summary>
        int enemyColourOffset => (enemyColour == ReflectType.Yellow) ? 1 : 0;

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The bob is sin(frame / 6 of a full turn) times 4. Frame 0 gives 0 and frame 1 gives
            // about +3.5, so the sprite moves within 4 pixels of centre.
            Vector2 drawCenter = Center + FlinchVector + new Vector2(0, (float)Math.Sin(animFrameX / 6f * MathHelper.TwoPi) * 4);
            SpriteEffects effects = isFacingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            // The squid's head, at half its scale.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter,
                new Rectangle(708 + enemyColourOffset * 34, 442, 34, 42), Color.White,
                0, new Vector2(17, 21), 2, effects, 0);
            // Second layer, using ReflectTextureOffset and ReflectColour from the base class, is
            // drawn over the head with the same origin, scale and flip.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, drawCenter,
                new Rectangle(708 + ReflectTextureOffset * 34, 484, 34, 42), ReflectColour,
                0, new Vector2(17, 21), 2, effects, 0);
            base.Draw(spriteBatch);
        }
    }
}
