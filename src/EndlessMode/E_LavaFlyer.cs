/*
 * Runs a flying enemy with two modes, tracked in isActive. While idle, it only bobs on a sine
 * weave until a player comes within sight or it takes damage. While active, it eases toward a
 * point beside and above its target and cycles through a shot countdown, a reflectable warning
 * window and a fired blast. Health, speed, shot timing and warning length all come from the
 * difficulty tables. On death it fires death bullets only if a player made the kill, and it always
 * explodes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Flying lava bug. Hovers in place until a player comes near or it is hit, then weaves
    /// toward its target and spits a blast on a timer. The looping wing sound is driven by the
    /// environment.
    /// </summary>
    public class E_LavaFlyer : EndlessEnemy
    {
        /// <summary>
        /// Four-entry difficulty tables read through MIRIZODifficultyEngine.GetValue. Later entries
        /// give more health, faster movement and shots, shorter gaps and a shorter warning.
        /// </summary>
        int[] _health = { 5, 6, 7, 8 };
        int[] _moveSpeed = { 5, 6, 7, 8 };
        int[] _timeBetweenShotsMin = { 1800, 1500, 1300, 1000 };
        int[] _timeBetweenShotsMax = { 2600, 2200, 1900, 1500 };
        int[] _shotSpeed = { 8, 9, 11, 13 };
        int[] _shootWarning = { 700, 600, 500, 400 };

        private int MOVE_SPEED => MIRIZODifficultyEngine.GetValue(_moveSpeed);
        private int SHOT_SPEED => MIRIZODifficultyEngine.GetValue(_shotSpeed);
        private int SHOOT_WARNING_TIME => MIRIZODifficultyEngine.GetValue(_shootWarning);
        /// <summary>
        /// The wake-up distance is 60% of the camera view width, for example 1152 for a 1920-wide
        /// view.
        /// </summary>
        protected float SIGHT_RADIUS => Game1.Camera.ViewArea.Width * 0.6f;

        ReflectType enemyColour;
        bool isActive;
        bool isFacingRight = true;
        float weaveTimer;
        /// <summary>
        /// 0 while counting down to the next shot, 1 during the warning before it fires.
        /// </summary>
        int shotPhase;
        float shotTimer;
        float animTimer;
        int animFrameY;

        public E_LavaFlyer() : base()
        {
            Width = 80;
            Height = 80;
            weight = 0;
            damage = 10;
            knockback = 12;
            pointWorth = PointWorth_EnemyMedium;
            // Set here and again in Initialize, so the health used is the difficulty value at
            // Initialize time.
            maxHealth = MIRIZODifficultyEngine.GetValue(_health);
        }

        public override int GetDrawOrder()
        {
            // A fixed draw order value, the same for every bug.
            return 560;
        }

        public override void Initialize()
        {
            maxHealth = MIRIZODifficultyEngine.GetValue(_health);
            enemyColour = ReflectType.Purple;
            ReflectType = ReflectType.Unreflectable;
            isActive = false;
            // A random start phase of 0 to 999 ms keeps several bugs from bobbing in step. The
            // first shot comes 800 to 1399 ms after the countdown starts.
            weaveTimer = Game1.RandomNumber.Next(0, 1000);
            shotPhase = 0;
            shotTimer = Game1.RandomNumber.Next(800, 1400);
            base.Initialize();
        }

        public void SetParameters(ReflectType flyerColour, bool isFacingRight)
        {
            enemyColour = flyerColour;
            this.isFacingRight = isFacingRight;
            // A target is set right away, before the bug has woken.
            GetNewPlayerTarget_Nearest();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // The sine divides by 300, so one full bob takes about 1885 ms (2π × 300) and swings 3
            // either way.
            weaveTimer += elapsedTimeMilliseconds;
            // The weave: a slow vertical sine on top of whatever the bug is doing.
            Vector2 weave = new Vector2(0, (float)Math.Sin(weaveTimer / 300f) * 3f);

            if (isActive)
            {
                // Keeps a little distance from its target, flying at it from the side it is on.
                Vector2 targetPos = PlayerTarget.Center + new Vector2(Center.X < PlayerTarget.Center.X ? -320 : 320, -192);
                // Each frame aims at 5% of the remaining distance (400 away gives 20), capped at
                // MOVE_SPEED. The velocity then eases a further 10%, scaled by time speed, toward
                // that plus the weave, so turns are gradual.
                Vector2 moveVector = Vector2.Lerp(Center, targetPos, 0.05f) - Center;
                if (moveVector.Length() > MOVE_SPEED) moveVector = MIRIZOUtility.SafeNormalize(moveVector) * MOVE_SPEED;
                velocity = Vector2.Lerp(Velocity, moveVector + weave, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                // Faces its target on every frame while active.
                isFacingRight = PlayerTarget.Center.X > Center.X;

                if (shotPhase == 0)
                {
                    // The bug is unreflectable during the countdown. When the countdown hits zero,
                    // it takes its colour as its reflect type, which opens the warning window, and
                    // the timer restarts from 0 to count up.
                    ReflectType = ReflectType.Unreflectable;
                    shotTimer -= elapsedTimeMilliseconds;
                    if (shotTimer <= 0)
                    {
                        ReflectType = enemyColour;
                        shotTimer = 0;
                        shotPhase++;
                    }
                }
                else
                {
                    shotTimer += elapsedTimeMilliseconds;
                    if (shotTimer >= SHOOT_WARNING_TIME)
                    {
                        // After the warning, the blast fires at the target's current position and
                        // reflectability is removed again. The next countdown is drawn between the
                        // min and max entries, upper bound excluded, for example 1800 to 2599 with
                        // the first entries.
                        Enemy.FireBullet(Center, PlayerTarget.Center, true, SHOT_SPEED, BulletStyle.Blast64, enemyColour, 0, "AUTO", true);
                        ReflectType = ReflectType.Unreflectable;
                        shotPhase = 0;
                        shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_timeBetweenShotsMin), MIRIZODifficultyEngine.GetValue(_timeBetweenShotsMax));
                    }
                }
            }
            else
            {
                // Idle bugs only bob in place.
                velocity = weave;
                if ((Game1.Player.Center - Center).Length() < SIGHT_RADIUS)
                {
                    isActive = true;
                    SetPlayerTarget(Game1.Player);
                }
                // Player two is checked after player one, so when both are in range the bug
                // targets player two.
                if (Game1.IsCoop) if ((Game1.PlayerTwo.Center - Center).Length() < SIGHT_RADIUS)
                    {
                        isActive = true;
                        SetPlayerTarget(Game1.PlayerTwo);
                    }
            }

            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;
            // Wing frames run 0 to 2, advancing one frame every 41 ms.
            if (animTimer >= 41)
            {
                animFrameY++;
                if (animFrameY > 2) animFrameY = 0;
                animTimer = 0;
            }
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // Being hit wakes an idle bug even outside sight range, and it picks a target before
            // the damage is applied.
            if (!isActive) { isActive = true; GetNewPlayerTarget_Nearest(); }
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        protected override void die(bool killedByPlayer = true)
        {
            // Death bullets fire only for a player kill; the explosion and sound play either way.
            if (killedByPlayer) fireDeathBullets(DeathBulletStyle.Single, enemyColour);
            MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 1, 4);
            MIRIZOAudioEngine.PlayCommonSound_ExplosionSmall(Center);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// The source row steps 32 per wing frame from Y 160, and the sprite flips horizontally
        /// when the bug faces left.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The lava burrower's body, drawn level and facing the way the bug flies.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center + FlinchVector,
                new Rectangle(800, 160 + animFrameY * 32, 60, 32), Color.White,
                0, new Vector2(30, 16), 3,
                isFacingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
            base.Draw(spriteBatch);
        }
    }
}
